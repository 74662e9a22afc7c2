/*
 * Builds small scenes from pickups and trigger-sphere sockets, then runs the engine to check two
 * carry-and-insert flows. Pickup and Socket make the bodies and receivers, and Set fills their
 * private fields by name. In the first test, a plug moved next to its socket is pulled in, the
 * bubbles stop and the gate opens. In the second, a station spawns a sound source, two screen taps
 * pick it up and put it down by a terminal, and the terminal then plays the station's track and
 * shows a door.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PickupTests : GameTest
{
	/// <summary>A pickup (a body with its tap target) on the object.</summary>
	static T Pickup<T>(GameObject go, Vector3 at) where T : Pickup
	{
		go.transform.position = at;
		// The chain puts a Rigidbody, a SphereCollider and T on the same object, so each
		// AddComponent call is made from the previous component's gameObject.
		T pickup = go.AddComponent<Rigidbody>().gameObject.AddComponent<SphereCollider>().gameObject.AddComponent<T>();
		pickup.Set("_collider", pickup.GetComponent<SphereCollider>()).Set("_magnetSpeed", 2f);
		// The tap target is a separate child whose collider is a trigger, so it takes taps without
		// adding a second solid shape to the body.
		SceneKit.Make("Tap", pickup.transform, typeof(SphereCollider), typeof(ToggleUseOnTap)).GetComponent<SphereCollider>().isTrigger = true;
		return pickup;
	}

	/// <summary>A socket's trigger sphere around the place.</summary>
	static T Socket<T>(string name, Transform parent, Vector3 at) where T : Component
	{
		GameObject socket = SceneKit.Make(name, parent, typeof(SphereCollider), typeof(T));
		socket.transform.position = at;
		socket.GetComponent<SphereCollider>().isTrigger = true;
		// With radius 2, the socket at (0,1,-3) does not reach the plug's start at (6,1,-3), which
		// is 6 away, but does reach (1,1,-3), which is 1 away.
		socket.GetComponent<SphereCollider>().radius = 2f;
		return socket.GetComponent<T>();
	}

	static void Ground()
	{
		// The box is 1 unit high and centred on the origin, so its top is at y = 0.5, right under
		// the bottom of a default radius-0.5 sphere placed at y = 1.
		SceneKit.Make("Ground", null, typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
	}

	[Fact]
	public void APlugSetDownByItsSocketIsPulledInAndTurnsTheBubblesIntoAStreamThatOpensTheGate()
	{
		GateOpenCloser gate = null;
		SnarePlug plug = null;
		SnareSocket socket = null;
		EngineHost.Build(() =>
		{
			gate = BubbleTests.Gate(BubbleTests.Sequencer(), false);
			Ground();
			GameObject source = gate.transform.parent.Find("BubbleSource").gameObject;
			socket = Socket<SnareSocket>("Socket", source.transform, new Vector3(0f, 1f, -3f));
			// The socket's insert and remove targets are both the bubble source, which is how the
			// plug's arrival reaches the bubbles and then the gate.
			socket.Set("_onPlugInserted", source).Set("_onPlugRemoved", source).Set("_saveLoadId", 1402);
			plug = Pickup<SnarePlug>(SceneKit.Make("Plug"), new Vector3(6f, 1f, -3f)).Set("_saveLoadId", 1403);
		});
		EngineHost.RunSeconds(3f);
		Assert.NotEmpty(Object.FindObjectsOfType<RandomBubble>());
		plug.transform.position = new Vector3(1f, 1f, -3f);
		EngineHost.RunSeconds(1f);
		Assert.True(socket.PlugInserted);
		// Unity's Vector3 == allows a tiny tolerance, so this checks that the plug was snapped
		// onto the socket's centre.
		Assert.True(plug.transform.position == socket.transform.position);
		Assert.Empty(Object.FindObjectsOfType<RandomBubble>());
		EngineHost.RunSeconds(4f);
		Assert.Equal(OpenCloseState.Open, gate.State);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A finger down and up again at the world point's place on the screen.</summary>
	static void Tap(Vector3 at)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(at);
		PlayerTests.Finger(screen.x, screen.y, TouchPhase.Began);
		// One step between Began and Ended gives the press its own frame, so it is read as a tap.
		EngineHost.Step();
		PlayerTests.Finger(screen.x, screen.y, TouchPhase.Ended);
		EngineHost.RunSeconds(0.3f);
	}

	[Fact]
	public void ASoundSourceSpawnedInALevelPartIsTappedCarriedToATerminalAndTheTerminalPlaysTheStationsTrack()
	{
		Level.Open();
		Transform part = GameObject.Find(Level.PartName).transform;
		AudioTrack track = Level.Track("Station", 8);
		SoundTerminal terminal = null;
		GameObject station = null, door = null;
		EngineHost.Build(() =>
		{
			SoundSource source = Pickup<SoundSource>(BubbleTests.Prefab("SoundSource"), Vector3.zero);
			SphereCollider near = SceneKit.Make("PlayerNear", source.transform, typeof(SphereCollider)).GetComponent<SphereCollider>();
			near.isTrigger = true;
			near.radius = 3f;
			// With gravity off, the source stays at the height where it appears instead of
			// falling.
			source.Set("_playerNearCollider", near).rigidbody.useGravity = false;
			source.transform.Find("Tap").gameObject.layer = LayerMask.NameToLayer("Touch");
			SceneKit.Make("Speaker", source.transform, typeof(AudioTrigger3D));
			GameObject onInserted = CombatTests.Shows(out door, "Door");
			terminal = Socket<SoundTerminal>("Terminal", part, new Vector3(0f, 0f, 8f));
			terminal.Set("_audioTrigger", SceneKit.Make("Speaker", terminal.transform, typeof(AudioTrigger3D)).GetComponent<AudioTrigger3D>())
				.Set("_onSoundSourceInserted", onInserted).Set("_saveLoadId", 1412);
			station = SceneKit.Make("Station", part, typeof(SoundStation));
			station.transform.position = new Vector3(0f, 0f, 2f);
			station.GetComponent<SoundStation>().Set("_soundSource", source).Set("_connectedTerminals", new[] { terminal })
				.Set("_audioTrack", track).Set("_delayBeforeSourceSpawn", 1f).Set("_saveLoadId", 1411);
		});
		station.Trigger(null);
		// The extra 0.5 s beyond the 1 s spawn delay gives the station time to spawn the source.
		EngineHost.RunSeconds(1.5f);
		SoundSource spawned = Assert.Single(Object.FindObjectsOfType<SoundSource>());

		// A tap on the source takes it up; a finger held above Beatbuddy swims him up to the terminal with it.
		Tap(spawned.transform.position);
		Assert.True(spawned.PickedUp);
		// The hold is at y 600, above the middle line at 360 that PlayerTests.Hold uses by
		// default.
		PlayerTests.Hold(640f, 0.5f, 600f);
		EngineHost.RunSeconds(1f);
		// A second tap sets it down by the terminal, which pulls it in and plays the station's track (that the source's speaker started).
		Tap(spawned.transform.position);
		Assert.False(spawned.PickedUp);
		EngineHost.RunSeconds(2f);
		Assert.True(terminal.PlugInserted);
		Assert.Equal(new[] { track }, terminal.GetComponentInChildren<AudioTrigger3D>().Tracks);
		Assert.True(AudioSequencer.Instance.IsPlaying(track));
		Assert.True(door.activeSelf);
		// The station's component is gone after the delivery, and one source still exists.
		Assert.Null(station.GetComponent<SoundStation>());
		Assert.Single(Object.FindObjectsOfType<SoundSource>());
		Assert.Empty(EngineHost.Exceptions);
	}
}
