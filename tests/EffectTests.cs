/*
 * Tests screen and camera effects: fade to black, the hurt overlay, the sound info mode,
 * depth-of-field focus with point light shafts, and the peripheral lighting manager. Shared
 * helpers build a level from pieces. Player makes the holder with both characters, MainCamera adds
 * an effect clip, and Managers, made last, brings the polling station and touch input. HurtLevel
 * and SoundInfoLevel combine these pieces, and PressSoundInfo fakes a press of the on-screen
 * button.
 */
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
	[Fact]
	public void FadeToBlackDarkensTheScreenAndBringsItBack()
	{
		UIPanel panel = null;
		GameObject trigger = null;
		EngineHost.Build(() =>
		{
			// The panel is tagged PanelFade and starts fully transparent; the fade is read from
			// its alpha.
			GameObject fade = SceneKit.Make("FadePanel", null, typeof(UIPanel));
			fade.tag = "PanelFade";
			panel = fade.GetComponent<UIPanel>();
			panel.alpha = 0f;
			SceneKit.Make("Black", fade.transform, typeof(UISprite));
			SceneKit.Make("Fader", null, typeof(FadeUtility));
			trigger = SceneKit.Make("Trigger", null, typeof(FadeToBlack));
			// The timing traces as 0.5 s in, 2 s black and 0.5 s out. At 0.25 s the alpha is
			// partway, at 0.75 s and 1.75 s it is 1, and by 3.25 s it is back to 0.
			trigger.GetComponent<FadeToBlack>().Set("_stayBlackTime", 2f).Set("_fadeTime", 0.5f);
		});
		EngineHost.Step();
		trigger.Trigger(null);
		EngineHost.RunSeconds(0.25f);
		Assert.InRange(panel.alpha, 0.2f, 0.8f);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(1f, panel.alpha);
		Assert.Equal(Color.black, panel.GetComponentInChildren<UISprite>().color);
		EngineHost.RunSeconds(1f);
		Assert.Equal(1f, panel.alpha);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(0f, panel.alpha);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AHitShowsTheHurtEffectWhichFadesBackToTheHealthLevel()
	{
		UISprite hurt = HurtLevel();
		EngineHost.Step();
		Assert.Equal(0.5f, hurt.alpha, 3);
		PlayerInteractions.Instance.ReceiveDamage(5f, null);
		EngineHost.RunSeconds(0.5f);
		// The alpha climbs towards 0.8 by 1.5 s and settles at 0.6 by 3.2 s, above the 0.5 it
		// started at.
		Assert.InRange(hurt.alpha, 0.6f, 0.75f);
		EngineHost.RunSeconds(1f);
		Assert.Equal(0.8f, hurt.alpha, 3);
		EngineHost.RunSeconds(1.7f);
		Assert.Equal(0.6f, hurt.alpha, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheSoundInfoButtonFadesTheSoundFilterInAndOut()
	{
		SoundInfoModeManager manager = SoundInfoLevel();
		Animation effect = Camera.main.animation;
		AudioReverbFilter reverb = Camera.main.GetComponent<AudioReverbFilter>();
		PressSoundInfo();
		Assert.True(manager.IsInSoundInfoMode);
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(SoundInfoModeManager.SoundInfoModeState.InfoMode, manager.State);
		// The clip has run to its end, and the reverb has taken preset 1 (room 0, decay 5).
		// Leaving the mode rewinds the clip and restores preset 0 (room -1000).
		Assert.Equal(1f, effect["SoundFilter"].normalizedTime, 3);
		Assert.Equal(0f, reverb.room);
		Assert.Equal(5f, reverb.decayTime);
		PressSoundInfo();
		Assert.False(manager.IsInSoundInfoMode);
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(SoundInfoModeManager.SoundInfoModeState.Idle, manager.State);
		Assert.Equal(0f, effect["SoundFilter"].normalizedTime, 3);
		Assert.Equal(-1000f, reverb.room);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OnTouchLeavingASoundObjectEndsTheSoundInfoMode()
	{
		SoundInfoModeManager manager = SoundInfoLevel();
		EngineHost.Build(() =>
		{
			// A trigger collider at x = 20. Moving the player into it and back out ends the mode.
			GameObject marker = SceneKit.Make("Speaker", null, typeof(BoxCollider), typeof(SoundObjectMarker));
			marker.collider.isTrigger = true;
			marker.transform.position = new Vector3(20f, 0f, 0f);
		});
		PressSoundInfo();
		Transform player = PlayerInteractions.Instance.Player.transform;
		player.position = new Vector3(20f, 0f, 0f);
		EngineHost.Run(5);
		Assert.True(manager.IsInSoundInfoMode);
		player.position = Vector3.zero;
		EngineHost.Run(5);
		Assert.False(manager.IsInSoundInfoMode);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheCameraEffectsFocusOnThePlayerAndTakeInPointLightShaftsInView()
	{
		GameObject cam = null, lamp = null, player = null;
		EngineHost.Build(() =>
		{
			player = SceneKit.Make("Player");
			player.tag = "Player";
			cam = SceneKit.Make("Main Camera", null, typeof(Camera), typeof(PointLightShafts), typeof(DepthOfFieldScatter), typeof(DepthOfFieldPlayerFocus), typeof(CameraEffects));
			cam.tag = "MainCamera";
			lamp = SceneKit.Make("Lamp", null, typeof(Light), typeof(PointLightShaft));
			lamp.transform.position = new Vector3(0f, 0f, 10f);
		});
		EngineHost.Run(2);
		Assert.Equal(player.transform, cam.GetComponent<DepthOfFieldScatter>().focalTransform);
		// The same dictionary object is read again after the lamp moves: one shaft with the lamp
		// in front, none behind.
		System.Collections.IDictionary shafts = (System.Collections.IDictionary)cam.GetComponent<PointLightShafts>().Get("visibleLightShafts");
		Assert.False(lamp.light.enabled);
		Assert.Equal(1, shafts.Count);
		lamp.transform.position = new Vector3(0f, 0f, -10f);
		EngineHost.Run(2);
		Assert.Equal(0, shafts.Count);
		// Keypad3 switches the PointLightShafts component off.
		Input.SetKey(KeyCode.Keypad3, true);
		EngineHost.Step();
		Assert.False(cam.GetComponent<PointLightShafts>().enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PeripheralLightingLeavesWhenNoLightingDeviceAnswers()
	{
		EngineHost.Build(() =>
		{
			Player();
			SceneKit.Make("AlienFX", null, typeof(AlienFXManager));
			Managers();
		});
		Assert.NotNull(Singleton<AlienFXManager>.Instance);
		EngineHost.Step();
		// One step later the manager is gone as the singleton and as a component, but its AlienFX
		// object remains.
		Assert.Null(Singleton<AlienFXManager>.Instance);
		Assert.Null(Object.FindObjectOfType<AlienFXManager>());
		Assert.NotNull(GameObject.Find("AlienFX"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A level whose camera plays the hurt effect; the hurt texture's alpha shows it (health starts at half).</summary>
	static UISprite HurtLevel()
	{
		UISprite texture = null;
		EngineHost.Build(() =>
		{
			Player();
			AnimationClip clip = MainCamera("HurtMobile");
			texture = SceneKit.Make("HurtTexture", null, typeof(UISprite)).GetComponent<UISprite>();
			SceneKit.Make("Hurt", null, typeof(PostEffectManagerHurt)).GetComponent<PostEffectManagerHurt>()
				.Set("_effectAnimationClipMobile", clip).Set("_hurtTextureMobile", texture).Set("_hurtTextureMobileAlpha", AnimationCurve.Linear(0f, 0f, 1f, 1f));
			Managers();
		});
		return texture;
	}

	/// <summary>A level with the sound info mode unlocked: the camera's filter animation and reverb presets (normal, sound filter), the music.</summary>
	static SoundInfoModeManager SoundInfoLevel()
	{
		SoundInfoModeManager manager = null;
		EngineHost.Build(() =>
		{
			Player();
			AnimationClip clip = MainCamera("SoundFilter");
			Camera.main.gameObject.AddComponent<AudioReverbFilter>();
			// Index 0 is the normal preset and index 1 is the sound filter, matching
			// _soundFilterReverbFilterSettingIndex 1.
			Camera.main.gameObject.AddComponent<ReverbFilterFader>().Settings = new System.Collections.Generic.List<ReverbFilterFader.ReverbSettings>
			{
				new ReverbFilterFader.ReverbSettings { room = -1000f },
				new ReverbFilterFader.ReverbSettings { room = 0f, decayTime = 5f }
			};
			SceneKit.Make("Music", null, typeof(AudioSequencer));
			manager = SceneKit.Make("SoundInfo", null, typeof(SoundInfoModeManager)).GetComponent<SoundInfoModeManager>()
				.Set("_noiseTrack", ScriptableObject.CreateInstance<AudioTrack>()).Set("_dontMuteTracksOnSoundInfoMode", new System.Collections.Generic.List<AudioTrack>())
				.Set("_effectAnimationClip", clip).Set("_soundFilterReverbFilterSettingIndex", 1);
			Managers();
		});
		// Unlocked after Build, followed by one step before the manager is returned.
		SingletonAutoInstance<GlobalProgressManager>.Instance.SetSetting(GlobalProgressManager.Settings.SoundFilterModeUnlocked, true);
		EngineHost.Step();
		return manager;
	}

	/// <summary>A tap on the on-screen sound info button; the mode reacts at the next fixed step.</summary>
	static void PressSoundInfo()
	{
		// Held down for a single step and then released, followed by three more steps for the mode
		// to react.
		TouchInputManager.Instance.ButtonStateB.FakeDown = true;
		EngineHost.Step();
		TouchInputManager.Instance.ButtonStateB.FakeDown = false;
		EngineHost.Run(3);
	}

	/// <summary>The main camera with an effect clip on its animation.</summary>
	static AnimationClip MainCamera(string effect)
	{
		GameObject cam = SceneKit.Make("Main Camera", null, typeof(Camera), typeof(Animation));
		cam.tag = "MainCamera";
		AnimationClip clip = new AnimationClip { name = effect };
		// A one-second curve gives the clip a length of 1 s, and the sound info test reads its
		// normalizedTime.
		clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		cam.animation.AddClip(clip, effect);
		return clip;
	}

	/// <summary>The player as a level holds it: a "Player" holder with both characters.</summary>
	static void Player()
	{
		GameObject holder = SceneKit.Make("Player", null, typeof(PlayerInteractions));
		holder.tag = "Player";
		SceneKit.Make("Beatbuddy", holder.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(BB_Vehicle));
		SceneKit.Make("Beatmobile", holder.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(HSMBeatmobileVehicle));
	}

	/// <summary>The level's managers (input on this mobile build is the touch controls), made last so that the polling station clears its fixed-step input after its readers.</summary>
	static void Managers()
	{
		GameObject touch = BubbleTests.Prefab("TouchControls", typeof(TouchInputManager));
		GameObject managers = SceneKit.Make("Managers", null, typeof(PlayerPollingStation), typeof(PauseManager), typeof(ForceManager));
		// A component added to an inactive object is not woken until activation, so
		// InputDeviceManager starts with _mobile already set.
		managers.SetActive(false);
		managers.AddComponent<InputDeviceManager>().Set("_mobile", new TouchInput { InputManagerPrefab = touch.GetComponent<TouchInputManager>() });
		managers.SetActive(true);
	}
}
