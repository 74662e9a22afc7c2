/*
 * These tests build a touch scene with MakeInput and MakePlayer and drive it through Touch and
 * Tap. Both helpers replace the touch list and step one frame, and the tests then read
 * InputDeviceManager's static queries. The checkbox test builds the same scene twice, with a Reset
 * and a PlayerPrefs reload in between, so the saved device choice has to come back from the prefs.
 */
using UnityEngine;
using Xunit;

public class InputDeviceTests : GameTest
{
	const int TouchLayer = 12;

	[Fact]
	public void TapsOnAMarkerToggleUseAndATapOnTheGroundSteersAndAttacks()
	{
		// These are assigned inside the Build callback, so they are declared outside it to be read
		// later.
		GameObject marker = null, valve = null;
		EngineHost.Build(() =>
		{
			MakeInput();
			MakePlayer();
			LayerMask.SetLayerName(TouchLayer, "Touch");
			marker = SceneKit.Make("Lever", null, typeof(BoxCollider), typeof(ToggleUseOnTap));
			marker.layer = TouchLayer;
			marker.transform.position = new Vector3(-4f, 0f, 3f);
			valve = SceneKit.Make("Valve", null, typeof(BoxCollider), typeof(PressUseWhileTouch));
			valve.layer = TouchLayer;
			valve.transform.position = new Vector3(4f, 0f, 3f);
		});
		EngineHost.Step();
		Assert.True(InputDeviceManager.IsTouch);

		// A single tap on the lever turns use on without attacking or steering.
		Tap(1, marker.transform.position);
		Assert.True(InputDeviceManager.IsUseButtonPressed());
		Assert.False(InputDeviceManager.IsAttackButtonDown());
		Assert.Equal(Vector3.zero, InputDeviceManager.GetDirectionVector());
		// A second tap within the double tap time is a double tap, which this marker ignores.
		Tap(2, marker.transform.position);
		Assert.True(InputDeviceManager.IsUseButtonPressed());
		// Half a second later the earlier taps are no longer counted as a double tap, so this tap
		// toggles use off again.
		EngineHost.RunSeconds(0.5f);
		Tap(4, marker.transform.position);
		Assert.False(InputDeviceManager.IsUseButtonPressed());

		// With the player at the origin, a touch at (6, 0, 0) should steer along +x; the check
		// allows small rounding in the other axes.
		Touch(3, new Vector3(6f, 0f, 0f), TouchPhase.Began);
		Vector3 direction = InputDeviceManager.GetDirectionVector();
		Assert.True(direction.x > 0.9f && Mathf.Abs(direction.z) < 0.01f, direction.ToString());
		// Lifting the same finger off the ground reads as an attack.
		Touch(3, new Vector3(6f, 0f, 0f), TouchPhase.Ended);
		Assert.True(InputDeviceManager.IsAttackButtonDown());

		// A held marker is let go when its finger lifts during a pause, and the finger can hold it again.
		Touch(5, valve.transform.position, TouchPhase.Began);
		Assert.True(InputDeviceManager.IsUseButtonPressed());
		PauseManager.Instance.PauseOn();
		Touch(5, valve.transform.position, TouchPhase.Ended);
		PauseManager.Instance.PauseOff();
		// The release came in while the game was paused, so one more frame runs before use is
		// expected to read as off.
		EngineHost.Step();
		Assert.False(InputDeviceManager.IsUseButtonPressed());
		Touch(5, valve.transform.position, TouchPhase.Began);
		Assert.True(InputDeviceManager.IsUseButtonPressed());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheControlsCheckboxesSwitchToOnScreenControlsAndTheChoiceIsKeptAfterARestart()
	{
		UICheckbox tap = null, onScreen = null;
		// A delegate, so the identical scene can be rebuilt after the reset and the checkboxes are
		// reassigned to the new objects.
		System.Action build = () => EngineHost.Build(() =>
		{
			MakeInput();
			GameObject controls = SceneKit.Make("Controls", SceneKit.Make("UI Root", null, typeof(UIRoot), typeof(UICamera)).transform, typeof(SelectInputCheckboxOnEnable));
			tap = MenuTests.Button(controls.transform, typeof(UICheckbox)).GetComponent<UICheckbox>().Set("radioButtonRoot", controls.transform).Set("startsChecked", false);
			onScreen = MenuTests.Button(controls.transform, typeof(UICheckbox)).GetComponent<UICheckbox>().Set("radioButtonRoot", controls.transform).Set("startsChecked", false);
			controls.GetComponent<SelectInputCheckboxOnEnable>().Set("_mappings", new System.Collections.Generic.List<InputCheckboxMapping>
			{
				new InputCheckboxMapping { Device = InputDevice.Mobile, Checkbox = tap },
				new InputCheckboxMapping { Device = InputDevice.MobileOnScreen, Checkbox = onScreen }
			});
		});
		build();
		EngineHost.RunSeconds(0.5f);
		// With nothing saved, the tap checkbox starts checked and touch input is on.
		Assert.True(tap.isChecked && InputDeviceManager.IsTouch);

		LanguageTests.Click(onScreen.gameObject);
		Assert.False(tap.isChecked);
		// Picking on-screen controls unchecks the tap option and turns IsTouch off.
		Assert.Equal((InputDevice.MobileOnScreen, false), (InputDeviceManager.Instance.InputDeviceSelect, InputDeviceManager.IsTouch));

		EngineHost.Reset();
		PlayerPrefs.Reload();
		build();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal((InputDevice.MobileOnScreen, false), (InputDeviceManager.Instance.InputDeviceSelect, InputDeviceManager.IsTouch));
		Assert.True(onScreen.isChecked && !tap.isChecked);
		// On the rebuilt menu, the saved choice is both checked and the selected UI object.
		Assert.Same(onScreen.gameObject, UICamera.selectedObject);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The level's input managers: the touch device (its manager from a prefab), the polling station and the pause state.</summary>
	internal static void MakeInput()
	{
		// Internal so that the credits test in MenuTests can reuse the same input setup.
		TouchInputManager touch = BubbleTests.Prefab("TouchInput", typeof(TouchInputManager)).GetComponent<TouchInputManager>();
		// Tap movement: the on-screen stick is off.
		GameObject stick = SceneKit.Make("Movement", touch.transform, typeof(GUITexture), typeof(JoystickS));
		stick.SetActive(false);
		touch.Set("_movement", stick.GetComponent<JoystickS>());
		// All the managers share one object, and InputDeviceManager's mobile entry is given the
		// touch prefab built above.
		SceneKit.Make("Managers", null, typeof(PlayerPollingStation), typeof(ForceManager), typeof(InputDeviceManager), typeof(PauseManager), typeof(TouchRaycastManager))
			.GetComponent<InputDeviceManager>().Set("_mobile", new TouchInput { InputManagerPrefab = touch });
	}

	/// <summary>The player at the origin, under a camera looking straight down.</summary>
	static void MakePlayer()
	{
		GameObject holder = SceneKit.Make("Player");
		holder.tag = "Player";
		SceneKit.Make("Beatbuddy", holder.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(BB_Vehicle));
		SceneKit.Make("Beatmobile", holder.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(HSMBeatmobileVehicle));
		holder.AddComponent<PlayerInteractions>();
		GameObject cam = SceneKit.Make("Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		// Twenty units up and pitched 90 degrees, the camera looks straight down, so world x and z
		// map onto screen axes and WorldToScreenPoint turns ground points into tap positions.
		cam.transform.position = new Vector3(0f, 20f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
	}

	static void Touch(int finger, Vector3 world, TouchPhase phase)
	{
		// Camera.main needs the camera tagged MainCamera in MakePlayer. Each call sets a single
		// touch for the frame.
		Input.SetTouches(new Touch(finger, Camera.main.WorldToScreenPoint(world), phase));
		EngineHost.Step();
	}

	static void Tap(int finger, Vector3 world)
	{
		// A tap takes two frames, one with Began and one with Ended.
		Touch(finger, world, TouchPhase.Began);
		Touch(finger, world, TouchPhase.Ended);
	}
}
