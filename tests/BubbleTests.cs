using System;
using System.Linq;
using MiveRix;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BubbleTests : GameTest
{
	/// <summary>
	/// Player names these onto layers 8 upward in this order, so AudioTrigger becomes layer 8 and
	/// PlayerTeleport layer 14 (8 + 6).
	/// </summary>
	static readonly string[] Layers = { "AudioTrigger", "Wall", "Enemies", "Collectable", "PlayerTrigger", "GUI", "PlayerTeleport" };

	/// <summary>The smallest player: PlayerInteractions and PlayerPollingStation over a Player-tagged holder of both forms.</summary>
	internal static GameObject Player(Vector3 at)
	{
		for (int i = 0; i < Layers.Length; i++)
		{
			LayerMask.SetLayerName(8 + i, Layers[i]);
		}
		// The joystick child must exist before the next line, because GetComponentInChildren finds
		// it there to fill the manager's _movement field. The input device manager's TouchInput
		// then points at this same prefab's manager.
		GameObject touch = Prefab("TouchInputManager", typeof(TouchInputManager));
		SceneKit.Make("Movement", touch.transform, typeof(GUITexture), typeof(JoystickS));
		touch.GetComponent<TouchInputManager>().Set("_movement", touch.GetComponentInChildren<JoystickS>());
		SceneKit.Make("Input", null, typeof(InputDeviceManager)).GetComponent<InputDeviceManager>()
			.Set("_mobile", new TouchInput { InputManagerPrefab = touch.GetComponent<TouchInputManager>() });
		SceneKit.Make("Managers", null, typeof(PlayerPollingStation), typeof(ForceManager));
		GameObject holder = SceneKit.Make("Player");
		holder.tag = "Player";
		GameObject beatbuddy = SceneKit.Make("Beatbuddy", holder.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(BB_Vehicle));
		beatbuddy.transform.position = at;
		// With gravity on, the stub's Rigidbody.Integrate would add Physics.gravity each fixed
		// step and the body would drift away from the position passed in as at.
		beatbuddy.GetComponent<Rigidbody>().useGravity = false;
		beatbuddy.AddComponent<CanDestroyBubbles>();
		SceneKit.Make("CameraDistance", beatbuddy.transform).tag = "CameraDistanceObject";
		GameObject beatmobile = SceneKit.Make("Beatmobile", holder.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(HSMBeatmobileVehicle));
		// Only the Beatbuddy form stays active; the Beatmobile is kept under the holder but
		// switched off.
		beatmobile.SetActive(false);
		SceneKit.Make("PlayerInteractions", null, typeof(PlayerInteractions));
		return beatbuddy;
	}

	/// <summary>A prefab holding the components: only Instantiate brings it into the scene.</summary>
	internal static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = GameObject.Prefab(name);
		Array.ForEach(components, c => prefab.AddComponent(c));
		return prefab;
	}

	/// <summary>A mechanic track (no music of its own) of an 8-beat loop, and the sequencer that knows it.</summary>
	internal static AudioTrack Sequencer()
	{
		// Set is chained and the result is assigned to track, so each call here hands back the
		// same AudioTrack: one loop of 8 with a maximum volume of 1.
		AudioTrack track = ScriptableObject.CreateInstance<AudioTrack>().Set("_loopDuration", 8).Set("_maxVolume", 1f);
		track.name = "Mechanic";
		// The sequencer knows this track as its only one, with save/load id 1301.
		SceneKit.Make("AudioSequencer", null, typeof(AudioSequencer)).GetComponent<AudioSequencer>().Set("_allTracks", new[] { track }).Set("_saveLoadId", 1301);
		SceneKit.Make("InstantiateManager", null, typeof(InstantiateManager));
		return track;
	}

	/// <summary>A straight spline 4 long along x.</summary>
	static BezierCurve Spline(Transform parent)
	{
		// The three points run along x at 0, 2 and 4, so the curve's middle is at (2, 0, 0).
		BezierCurve spline = CameraSplineTests.Curve(Vector3.zero, new Vector3(2f, 0f, 0f), new Vector3(4f, 0f, 0f));
		// The parent setter passes worldPositionStays true, so the curve keeps its world placement
		// from 0 to 4 on x whatever the parent's position is.
		spline.transform.parent = parent;
		return spline;
	}

	/// <summary>A gate prefab set up as the levels hold it: a bubble source whose stream runs along a spline to open the gate.</summary>
	internal static GateOpenCloser Gate(AudioTrack track, bool autoPlay)
	{
		// The player stands at (2, 0, 3), three units in z from the spline's midpoint, so at first
		// it is clear of the stream.
		Player(new Vector3(2f, 0f, 3f));
		GameObject bubble = Prefab("DirectedBubble", typeof(Rigidbody), typeof(SphereCollider), typeof(SplineMover), typeof(DirectedBubble));
		// Because the bubble is kinematic, the stub's Integrate returns before applying gravity or
		// velocity, so only the SplineMover moves it; as a trigger it reports overlaps without
		// pushing anything.
		bubble.GetComponent<Rigidbody>().isKinematic = true;
		bubble.GetComponent<SphereCollider>().isTrigger = true;
		bubble.GetComponent<SplineMover>().Set("_objectToMove", bubble.transform);
		bubble.GetComponent<DirectedBubble>().Set("_splineMover", bubble.GetComponent<SplineMover>());
		GameObject random = Prefab("RandomBubble", typeof(SphereCollider), typeof(RandomBubble));
		random.GetComponent<RandomBubble>().Set("_popOnWhichBeat", 2);
		GameObject setup = SceneKit.Make("Gate", null, typeof(GateMultiPrefabSetup));
		GateOpenCloser gate = SceneKit.Make("GateDoor", setup.transform, typeof(GateOpenCloser)).GetComponent<GateOpenCloser>();
		// The door moves only its own transform, and its open and close curve holders are left
		// empty.
		gate.Set("_transforms", new[] { gate.transform }).Set("_open", new AnimationCurvesHolder()).Set("_close", new AnimationCurvesHolder());
		setup.GetComponent<GateMultiPrefabSetup>().Set("_gateOpenCloseObject", gate);
		BezierCurve spline = Spline(setup.transform);
		BubbleSource source = SceneKit.Make("BubbleSource", setup.transform, typeof(BubbleSource)).GetComponent<BubbleSource>();
		SceneKit.Make("Audio", source.transform, typeof(AudioTrigger3D)).GetComponent<AudioTrigger3D>().Tracks = new[] { track };
		// Each directed bubble follows the shared spline and is told it has 2 snare beats to live;
		// the random bubble prefab pops on beat 2.
		source.Set("_track", track).Set("_autoPlay", autoPlay)
			.Set("_directedBubbleEmitter", new DirectedBubbleEmitter { Bubble = bubble.GetComponent<DirectedBubble>(), SplinePath = spline, SnareBeatsToLive = 2 })
			.Set("_randomBubbleEmitter", new RandomBubbleEmitter { Bubble = random.GetComponent<RandomBubble>() });
		return gate;
	}

	[Fact]
	public void AStreamOfBubblesOnEverySecondBeatOpensTheGateAtTheSplinesEnd()
	{
		GateOpenCloser gate = null;
		// gate is filled inside the Build callback and read once that callback has run.
		EngineHost.Build(() => gate = Gate(Sequencer(), true));
		EngineHost.RunSeconds(3.3f);
		// Assert.Single returns the one bubble at 3.3 s, which is kept so that its switch-off can
		// be checked later.
		DirectedBubble first = Assert.Single(Object.FindObjectsOfType<DirectedBubble>());
		EngineHost.RunSeconds(0.5f);
		Assert.Single(Object.FindObjectsOfType<DirectedBubble>());
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(2, Object.FindObjectsOfType<DirectedBubble>().Length);
		// At 4.3 s two bubbles exist but the gate has not moved yet.
		Assert.Equal(OpenCloseState.None, gate.State);
		EngineHost.RunSeconds(1f);
		Assert.Equal(OpenCloseState.Open, gate.State);
		// By 5.3 s the gate is open and the first bubble's object has been switched off.
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal(2, Object.FindObjectsOfType<DirectedBubble>().Length);
		EngineHost.RunSeconds(1f);
		// Vector3 == passes when the squared distance is below kEpsilon squared (1e-10), so tiny
		// float error still matches, whereas Assert.Equal would use the exact Equals.
		Assert.True(gate.transform.position == new Vector3(1f, 0f, 1f));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void APlayerBreakingTheStreamClosesTheGateOnceThePoppedBubbleWouldHaveArrived()
	{
		GateOpenCloser gate = null;
		EngineHost.Build(() => gate = Gate(Sequencer(), true));
		EngineHost.RunSeconds(5.6f);
		Assert.Equal(OpenCloseState.Open, gate.State);
		// This puts the player on the spline's midpoint, in the path of bubbles running from x 0
		// to 4.
		PlayerInteractions.Instance.Player.transform.position = new Vector3(2f, 0f, 0f);
		EngineHost.RunSeconds(0.6f);
		// 0.6 s after the stream is broken the gate is still open; it reads Close only by 2 s
		// later.
		Assert.Equal(OpenCloseState.Open, gate.State);
		EngineHost.RunSeconds(2f);
		Assert.Equal(OpenCloseState.Close, gate.State);
		Assert.Empty(EngineHost.Exceptions);
	}

	static float[] Places()
	{
		// Rounding and sorting make the check independent of object order and small offsets; for
		// example, 0.98 becomes 1.
		return Object.FindObjectsOfType<SnareJumper>().Select(j => Mathf.Round(j.transform.position.x)).OrderBy(x => x).ToArray();
	}

	/// <summary>
	/// The cases are: plain speed with the shielded slot filled, normalized speed with it filled,
	/// and plain speed with the shielded slot left null.
	/// </summary>
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void SnareJumpersHopAlongTheSplineOnEverySecondBeatAndGoAtItsEnd(bool normalizedSpeed, bool shielded)
	{
		EngineHost.Build(() =>
		{
			AudioTrack track = Sequencer();
			Player(new Vector3(2f, 0f, 3f));
			GameObject jumper = Prefab("SnareJumper", typeof(Rigidbody), typeof(SplineMover), typeof(SnareJumper));
			jumper.GetComponent<SplineMover>().Set("_objectToMove", jumper.transform);
			// The jump curve is linear, rising from 0 to 1 over one unit of time.
			jumper.GetComponent<SnareJumper>().Set("_splineMover", jumper.GetComponent<SplineMover>()).Set("_jumpAnim", AnimationCurve.Linear(0f, 0f, 1f, 1f))
				.Set("_normalizedSpeed", normalizedSpeed);
			GameObject emitter = SceneKit.Make("Jumpers", null, typeof(SnareJumperEmitter));
			SceneKit.Make("Audio", emitter.transform, typeof(AudioTrigger3D)).GetComponent<AudioTrigger3D>().Tracks = new[] { track };
			// When shielded is true the same prefab fills both slots; the emitter makes 4 jumps in
			// total along the 4-long spline.
			emitter.GetComponent<SnareJumperEmitter>().Set("_track", track).Set("_spline", Spline(emitter.transform)).Set("_totalJumps", 4)
				.Set("_snareJumper", jumper.GetComponent<SnareJumper>()).Set("_shieldedSnareJumper", shielded ? jumper.GetComponent<SnareJumper>() : null);
		});
		EngineHost.RunSeconds(2.9f);
		// The jumpers are captured at 2.9 s so the last assertion can check that one of these
		// earlier objects has been switched off.
		SnareJumper[] jumpers = Object.FindObjectsOfType<SnareJumper>();
		Assert.Equal(new[] { 1f, 2f, 3f }, Places());
		EngineHost.RunSeconds(0.7f);
		// By 3.6 s a fourth jumper stands at x 4, the spline's end.
		Assert.Equal(new[] { 1f, 2f, 3f, 4f }, Places());
		EngineHost.RunSeconds(1f);
		Assert.Equal(new[] { 1f, 2f, 3f, 4f }, Places());
		Assert.Contains(jumpers, j => !j.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
