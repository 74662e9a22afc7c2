/*
 * Scene tests for forces, portals, possession, marines, soldiers, emitters, shock fences, crabs
 * and the queen. Static builders assemble each actor: a full player rig, state-machine trees whose
 * transitions are bound through State<T>, trigger zones, and lamp-toggling signals. Each test
 * builds its scene inside EngineHost.Build, advances simulated time, and asserts on positions,
 * current states, polled player values, or whether a lamp was switched off. A lamp reads as fired
 * when activeSelf is false. Every test also asserts that the engine raised no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 9-12: forces, portals and possession; marines; soldiers; crabs, hazards and the boss. Each
/// scene holds the game's own player (PlayerInteractions, PlayerPollingStation, the Beatbuddy and
/// Beatmobile vehicles with the Beatbuddy's idle and swim states, the touch input) beside the pieces
/// under test.
/// </summary>
public class WorldTests : GameTest
{
	/// <summary>
	/// Layer index for the player's vehicles. Marines turn it into the perception mask 1 &lt;&lt; 8
	/// = 256, so it must match the layer that Vehicle assigns.
	/// </summary>
	const int PlayerLayer = 8;

	/// <summary>The level's player as its scene holds it, standing at position, with the main camera above.</summary>
	static GameObject MakePlayer(Vector3 position, PlayerState state = PlayerState.Beatbuddy)
	{
		// Fixes the random seed, so wandering and other random choices repeat from run to run and
		// the distance assertions stay stable.
		UnityEngine.Random.seed = 1;
		LayerMask.SetLayerName(PlayerLayer, "Player");
		LayerMask.SetLayerName(9, "PlayerTrigger");
		LayerMask.SetLayerName(10, "PlayerTeleport");
		GameObject camera = SceneKit.Make("Camera", null, typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 30f, 0f);
		// A pitch of 90 degrees turns the camera's forward from +z to -y, so from 30 units up it
		// looks straight down on the x-z plane where the tests move the player.
		camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		TouchInputManager touch = BubbleTests.Prefab("TouchInput", typeof(TouchInputManager)).GetComponent<TouchInputManager>();
		touch.Set("_movement", SceneKit.Make("Stick", touch.transform, typeof(GUITexture), typeof(JoystickS)).GetComponent<JoystickS>());
		// The input device manager's mobile device wraps the touch prefab built above. After a
		// release, the possession test expects InputDeviceCurrent to be a TouchInput again.
		SceneKit.Make("Managers", null, typeof(PlayerPollingStation), typeof(ForceManager), typeof(InputDeviceManager))
			.GetComponent<InputDeviceManager>().Set("_mobile", new TouchInput { InputManagerPrefab = touch });
		GameObject holder = SceneKit.Make("Player");
		holder.tag = "Player";
		holder.transform.position = position;
		// The returned object is this Beatbuddy vehicle, not the holder. Tests read
		// player.transform.position from the vehicle that actually moves.
		GameObject bb = Vehicle("Beatbuddy", holder, typeof(BB_Vehicle), typeof(NavMeshAgent), typeof(BeatbuddyPossessed));
		HSMBBStateZero zero = State<HSMBBStateZero>(bb.transform);
		// The root state starts in idle. Idle carries an idle-to-swim transition and swim carries
		// a swim-to-idle one, added below without explicit targets.
		zero.Set("_initialState", State<HSMBBStateIdle>(zero.transform));
		zero.GetComponentInChildren<HSMBBStateIdle>().gameObject.AddComponent<HSMTIdleSwim1>();
		State<HSMBBStateSwim>(zero.transform).gameObject.AddComponent<HSMTSwimIdle1>();
		Vehicle("Beatmobile", holder, typeof(HSMBeatmobileVehicle));
		SceneKit.Make("CameraDistanceObject").tag = "CameraDistanceObject";
		// The holder's PlayerInteractions gets its starting vehicle from state. The crab tests
		// pass Beatmobile; everything else uses Beatbuddy.
		holder.AddComponent<PlayerInteractions>().Set("_state", state);
		return bb;
	}

	static GameObject Vehicle(string name, GameObject holder, params Type[] types)
	{
		// Rigidbody and SphereCollider come first, followed by the caller's types. The player's
		// contacts with trigger zones rely on this body and collider.
		GameObject v = SceneKit.Make(name, holder.transform, new[] { typeof(Rigidbody), typeof(SphereCollider) }.Concat(types).ToArray());
		v.layer = PlayerLayer;
		v.rigidbody.useGravity = false;
		// No gravity keeps the vehicle on the plane. A drag of 4 makes pushes such as the
		// bassdrum's fade out instead of carrying the player on forever.
		v.rigidbody.drag = 4f;
		return v;
	}

	/// <summary>A child state of the given kind with transitions (kind, target) on it.</summary>
	static T State<T>(Transform parent, params (Type Kind, HSMState Target)[] transitions) where T : HSMState
	{
		// The child is named after the state type. Each transition pair adds the transition
		// component and points its _targetState at the given state, so a transition kind can't be
		// added without a target.
		GameObject go = SceneKit.Make(typeof(T).Name, parent, typeof(T));
		foreach ((Type kind, HSMState target) in transitions)
		{
			go.AddComponent(kind).Set("_targetState", target);
		}
		return go.GetComponent<T>();
	}

	/// <summary>A trigger volume of the given trigger kind that fires the objects.</summary>
	static GameObject Zone<T>(string name, Transform parent, params GameObject[] objects) where T : Evtevo.TriggerSystem.Trigger
	{
		GameObject zone = SceneKit.Make(name, parent, typeof(BoxCollider), typeof(T));
		// Works as a trigger volume, firing ObjectsToTrigger on contact. The empty Conditions
		// array means no condition can hold back a firing.
		zone.collider.isTrigger = true;
		zone.GetComponent<T>().ObjectsToTrigger = objects;
		zone.GetComponent<T>().Conditions = new Condition[0];
		return zone;
	}

	/// <summary>An object whose action flips lamp off when it is triggered.</summary>
	static GameObject Signal(out GameObject lamp)
	{
		lamp = SceneKit.Make("Lamp");
		// The lamp starts active, and the activator toggles it. A test that sees activeSelf false
		// knows the signal fired an odd number of times.
		return TriggerSystemTests.Activator(ToggleType.Toggle, lamp);
	}

	static AnimationCurve Curve(float value, float seconds)
	{
		// Two keys at the same value make a flat curve. For example, Curve(2f, 0.5f) holds a force
		// of 2 from time 0 to 0.5 seconds.
		return new AnimationCurve(new Keyframe(0f, value), new Keyframe(seconds, value));
	}

	/// <summary>The level's music sequencer and a mechanic track of one bar.</summary>
	static AudioTrack Music()
	{
		SceneKit.Make("Music", null, typeof(AudioSequencer));
		// Set returns its receiver, so the configured track comes back directly. The loop duration
		// is 4.
		return ScriptableObject.CreateInstance<AudioTrack>().Set("_loopDuration", 4);
	}

	static bool PlayerFlag(PlayerValuesPollingTypeBool flag)
	{
		// Reads one boolean, such as Freeze or Possessed, from the polling station's current
		// player values.
		return PlayerPollingStation.Instance.PlayerValues.Get(flag);
	}

	[Fact]
	public void ABassdrumPushesThePlayerAwayUntilItsForceRunsOut()
	{
		GameObject player = null;
		EngineHost.Build(() =>
		{
			// The player starts at x = 1, inside the drum's radius of 2 around the origin, so the
			// trigger touches it from the first frame.
			player = MakePlayer(new Vector3(1f, 0f, 0f));
			GameObject drum = SceneKit.Make("Bassdrum", null, typeof(SphereCollider), typeof(BassdrumForce), typeof(Bassdrum));
			drum.collider.isTrigger = true;
			((SphereCollider)drum.collider).radius = 2f;
			drum.GetComponent<BassdrumForce>()._force = Curve(2f, 0.5f);
		});
		EngineHost.RunSeconds(1f);
		// After a force of 2 for 0.5 seconds, the player should have been pushed past x = 2,
		// beyond the drum's radius.
		Assert.True(player.transform.position.x > 2f, player.transform.position.ToString());
		// Once the curve's 0.5 seconds are over, the external force polled for the player must
		// read zero again.
		Assert.Equal(Vector3.zero, PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.ExternalForce));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void APortalSwallowsThePlayerAndItsBlowerSpitsItOut()
	{
		GameObject player = null;
		EngineHost.Build(() =>
		{
			AudioTrack track = Music();
			player = MakePlayer(Vector3.zero);
			Transform[] parts = new[] { "Model", "Pivot", "Plane" }.Select(n => SceneKit.Make(n).transform).ToArray();
			parts[2].gameObject.tag = "BeatbuddyPlane";
			SceneKit.Make("Animation", null, typeof(BBAnimationVehicle)).GetComponent<BBAnimationVehicle>().Set("_model", parts[0]).Set("_pivotBodyPart", parts[1])
				.Set("_animationPlane", parts[2]).Set("_spriteCam", SceneKit.Make("SpriteCam", null, typeof(Camera)).camera);
			GameObject blower = SceneKit.Make("Blower", null, typeof(Blower));
			blower.GetComponent<Blower>().Set("_track", track);
			blower.transform.position = new Vector3(20f, 0f, 0f);
			GameObject exit = SceneKit.Make("Exit", blower.transform, typeof(PlayerPortalOut));
			// The exit sits 2 units along the blower's local z, so its world position is (20, 0,
			// 0) + (0, 0, 2) = (20, 0, 2).
			exit.transform.localPosition = new Vector3(0f, 0f, 2f);
			GameObject portal = SceneKit.Make("Portal");
			portal.transform.position = new Vector3(-10f, 0f, 0f);
			GameObject entry = SceneKit.Make("Entry", portal.transform, typeof(PlayerPortalIn));
			entry.GetComponent<PlayerPortalIn>().PortalOut = exit.GetComponent<PlayerPortalOut>();
			Zone<OnBeatbuddyTouch>("Touch", portal.transform, entry);
		});
		EngineHost.RunSeconds(2.5f);
		// After 2.5 seconds of settling, the player is teleported onto the portal at (-10, 0, 0),
		// so the OnBeatbuddyTouch zone fires the entry.
		PlayerInteractions.Instance.TeleportPlayerInstantly(new Vector3(-10f, 0f, 0f));
		EngineHost.RunSeconds(1.5f);
		// 1.5 seconds after entering, the player should stand exactly on the exit point at (20, 0,
		// 2), frozen and hidden.
		Assert.Equal(new Vector3(20f, 0f, 2f), player.transform.position);
		Assert.True(PlayerFlag(PlayerValuesPollingTypeBool.Freeze) && BBAnimationVehicle.Instance.Hide);
		EngineHost.RunSeconds(1f);
		Assert.False(PlayerFlag(PlayerValuesPollingTypeBool.Freeze) || BBAnimationVehicle.Instance.Hide);
		// A second later, freeze and hide are cleared and the blower has pushed the player past z
		// = 2.5, further along the exit's direction.
		Assert.True(player.transform.position.z > 2.5f, player.transform.position.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void APossessedPlayerIsLedToItsTargetAndFreedAgain()
	{
		GameObject player = null, possess = null, release = null;
		EngineHost.Build(() =>
		{
			player = MakePlayer(Vector3.zero);
			Transform target = SceneKit.Make("Target").transform;
			target.position = new Vector3(10f, 0f, 0f);
			// The action's type enum is a non-public nested type, so it is fetched by reflection
			// and its Possessed value is parsed by name.
			Type kind = typeof(PlayerPossessedAction).GetNestedType("PlayerPossessedActionType", System.Reflection.BindingFlags.NonPublic);
			possess = SceneKit.Make("Possess", null, typeof(PlayerPossessedAction));
			possess.GetComponent<PlayerPossessedAction>().Set("_type", Enum.Parse(kind, "Possessed")).Set("_target", target)
				.Set("_alignment", BeatbuddyPossessedAlignment.NoAlignment);
			// Release keeps its default fields. The test expects triggering it to hand input back
			// to touch and to clear the Possessed flag.
			release = SceneKit.Make("Release", null, typeof(PlayerPossessedAction));
		});
		// Advances one frame before triggering, so the scene's components have run before
		// possession starts.
		EngineHost.Step();
		TriggerUtility.Trigger(possess, null);
		// While possessed, the current input device is the Beatbuddy's possession driver rather
		// than touch.
		Assert.Same(BeatbuddyPossessed.Instance, InputDeviceManager.Instance.InputDeviceCurrent);
		EngineHost.RunSeconds(4f);
		// After 4 seconds, the player should be within 3 units of the target at x = 10, and back
		// in the idle state.
		Assert.InRange(player.transform.position.x, 7f, 13f);
		Assert.Same(HSMBBStateIdle.Instance, PlayerPollingStation.Instance.CurrentState);
		TriggerUtility.Trigger(release, null);
		Assert.IsType<TouchInput>(InputDeviceManager.Instance.InputDeviceCurrent);
		Assert.False(PlayerFlag(PlayerValuesPollingTypeBool.Possessed));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A marine as the level holds it: manager, perception, agent and its state machine.</summary>
	static MarineManager MakeMarine(Vector3 position, Transform group = null)
	{
		// Each call creates its own global manager. MarineNormal is a unit with 2 health, idle
		// wander values and excited chase values.
		SceneKit.Make("Marines", null, typeof(MarineGlobalManager), typeof(CheckpointManager)).GetComponent<MarineGlobalManager>().MarineNormal
			= new MarineUnit { WanderValues = new MarineMovementValuesIdle(), ChaseValues = new MarineMovementValuesExcited(), Health = 2 };
		GameObject marine = SceneKit.Make("Marine", group, typeof(NavMeshAgent), typeof(MarinePerception), typeof(OnBatmanDash), typeof(MarineManager));
		marine.transform.position = position;
		MarinePerception perception = marine.GetComponent<MarinePerception>();
		// Perception looks only at layer 8, the player layer, and sees up to 10 units in a
		// 90-degree field of view.
		perception._playerLayer = 1 << PlayerLayer;
		perception.ViewingRadius = 10f;
		perception.FieldOfView = 90f;
		MarineStateZero zero = State<MarineStateZero>(marine.transform);
		MarineStateMovement movement = State<MarineStateMovement>(zero.transform);
		// Tree under the root: movement (the initial state), hurt, and die. Movement goes to hurt,
		// and hurt goes to die.
		MarineStateHurt hurt = State<MarineStateHurt>(zero.transform, (typeof(MarineTHurtDie), State<MarineStateDie>(zero.transform)));
		movement.gameObject.AddComponent<MarineTMovementHurt>().Set("_targetState", hurt);
		MarineStateChase chase = State<MarineStateChase>(movement.transform);
		MarineStateReturn back = State<MarineStateReturn>(movement.transform, (typeof(MarineTReturnChase), chase));
		chase.gameObject.AddComponent<MarineTChaseReturn1>().Set("_targetState", back);
		// Inside movement: wander goes to return or chase, chase goes to return, and return goes
		// to chase or wander. Wander is the initial child, tethered at a radius of 20.
		MarineStateWander wander = State<MarineStateWander>(movement.transform, (typeof(MarineTWanderReturn2), back), (typeof(MarineTWanderChase), chase));
		back.gameObject.AddComponent<MarineTReturnWander>().Set("_targetState", wander);
		wander.TetherRadius = 20f;
		zero.Set("_initialState", movement);
		movement.Set("_initialState", wander);
		return marine.GetComponent<MarineManager>();
	}

	[Fact]
	public void AMarineChasesThePlayerOnceItSeesIt()
	{
		MarineManager marine = null;
		EngineHost.Build(() =>
		{
			// The player starts 8 units away, within the viewing radius of 10. The test expects
			// the marine to keep wandering anyway for the first second.
			MakePlayer(new Vector3(0f, 0f, -8f));
			marine = MakeMarine(Vector3.zero);
		});
		EngineHost.RunSeconds(1f);
		Assert.IsType<MarineStateWander>(marine.CurrentState);
		// A wide cone of 150 degrees sees the player 60 degrees off the marine's heading.
		marine.GetComponent<MarinePerception>().FieldOfView = 150f;
		// The new position is 8 units from the marine, rotated 60 degrees about y from its current
		// heading, so only the widened field of view changes whether it is seen.
		Vector3 seen = marine.transform.position + Quaternion.Euler(0f, 60f, 0f) * marine.transform.forward * 8f;
		PlayerInteractions.Instance.TeleportPlayerInstantly(seen);
		EngineHost.RunSeconds(1f);
		Assert.IsType<MarineStateChase>(marine.CurrentState);
		// One second of chasing should close the 8-unit gap to under 6.
		Assert.True(Vector3.Distance(marine.transform.position, seen) < 6f, marine.transform.position.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMarineKilledByAHazardReportsItsGroupDead()
	{
		GameObject lamp = null;
		MarineManager marine = null;
		EngineHost.Build(() =>
		{
			// The player stays at x = 30, beyond the marine's viewing radius, so nothing but the
			// hazard affects the marine.
			MakePlayer(new Vector3(30f, 0f, 0f));
			GameObject group = SceneKit.Make("Group", null, typeof(MarineGroupManager));
			group.GetComponent<MarineGroupManager>().Set("_onAllMarinesDead", Signal(out lamp));
			marine = MakeMarine(Vector3.zero, group.transform);
			marine.gameObject.AddComponent<SphereCollider>();
			// A kinematic body and a collider on the marine let Unity report its overlap with the
			// hazard's trigger volume without physics moving it.
			marine.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			GameObject hazard = Zone<OnMarineTouch>("Hazard", null);
			hazard.AddComponent<MarineKillAction>();
			// The hazard zone fires itself, so its own MarineKillAction runs when a marine touches
			// it.
			hazard.GetComponent<OnMarineTouch>().ObjectsToTrigger = new[] { hazard };
		});
		EngineHost.RunSeconds(0.5f);
		// A destroyed Unity object compares equal to null, which is how the test checks that the
		// marine is gone.
		Assert.True(marine == null);
		// The group manager's all-dead signal must have fired, toggling the lamp off.
		Assert.False(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A soldier in a group: manager, UnitySteer vehicle, radar, steerings and its state machine.</summary>
	static SoldierManager MakeSoldier(Vector3 position)
	{
		SceneKit.Make("Soldiers", null, typeof(SoldierLevelManager));
		Type[] steerings = { typeof(SteerForTargetReynolds), typeof(SteerForWanderReynolds), typeof(SteerForSeparation), typeof(SteerForTether) };
		Type[] parts = { typeof(Rigidbody), typeof(NavMeshAgent), typeof(Radar), typeof(SoldierManager), typeof(SoldierVehicle) };
		// Each call creates a new level manager and a new group parenting the soldier. The
		// component order puts the body, agent, radar and managers before the four steerings.
		GameObject soldier = SceneKit.Make("Soldier", SceneKit.Make("Group", null, typeof(SoldierGroupManager)).transform, parts.Concat(steerings).ToArray());
		soldier.transform.position = position;
		soldier.rigidbody.isKinematic = true;
		SoldierManager manager = soldier.GetComponent<SoldierManager>().Set("_radar", soldier.GetComponent<Radar>())
			.Set("_steeringBehaviors", steerings.Select(t => (Steering)soldier.GetComponent(t)).ToList());
		SoldierStateZero zero = State<SoldierStateZero>(soldier.transform);
		SoldierStateMovement movement = State<SoldierStateMovement>(zero.transform);
		// Under movement: wander (initial, starting in its free substate) goes to find, find goes
		// to attack, and attack goes to stun. Attack drags the player with a force of 1 for 0.2
		// seconds.
		SoldierStateAttack attack = State<SoldierStateAttack>(movement.transform, (typeof(SoldierTAttackStun1), State<SoldierStateStun>(movement.transform)));
		attack.Set("_playerDragForce", Curve(1f, 0.2f));
		SoldierFindPlayer find = State<SoldierFindPlayer>(movement.transform, (typeof(SoldierTFindAttack1), attack));
		SoldierStateWander wander = State<SoldierStateWander>(movement.transform, (typeof(SoldierTWanderFind1), find));
		zero.Set("_initialState", movement);
		movement.Set("_initialState", wander);
		wander.Set("_initialState", State<SoldierStateWanderFree>(wander.transform));
		return manager;
	}

	[Fact]
	public void ASoldierNoticingThePlayerSteersTowardItAndLeapsAtIt()
	{
		SoldierManager soldier = null;
		GameObject player = null;
		EngineHost.Build(() =>
		{
			// The player starts 12 units away, and the test expects the soldier to stay in its
			// free-wander substate for the first second.
			player = MakePlayer(new Vector3(0f, 0f, 12f));
			soldier = MakeSoldier(Vector3.zero);
		});
		EngineHost.RunSeconds(1f);
		Assert.IsType<SoldierStateWanderFree>(soldier.CurrentState);
		// Puts the player 7 units ahead along z. Two seconds later the soldier should be searching
		// and within 5.5 units of that point.
		Vector3 near = soldier.transform.position + new Vector3(0f, 0f, 7f);
		PlayerInteractions.Instance.TeleportPlayerInstantly(near);
		EngineHost.RunSeconds(2f);
		Assert.IsType<SoldierFindPlayer>(soldier.CurrentState);
		Assert.True(Vector3.Distance(soldier.transform.position, near) < 5.5f, soldier.transform.position.ToString());
		EngineHost.RunSeconds(4f);
		// After 4 more seconds, the attack should have left the player's health at 24 and moved
		// the player more than 2 units from where it was teleported.
		Assert.Equal(24f, PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health));
		Assert.True(Vector3.Distance(player.transform.position, near) > 2f, player.transform.position.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnEmittersProjectilesShootAShootableDown()
	{
		GameObject hitLamp = null, deadLamp = null, emitter = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("Instances", null, typeof(InstantiateManager));
			GameObject bullet = BubbleTests.Prefab("Bullet", typeof(Rigidbody), typeof(SphereCollider), typeof(Projectile));
			bullet.rigidbody.useGravity = false;
			bullet.collider.isTrigger = true;
			// Bullets fly at 20 units a second and live for 2 seconds. They reach the target 5
			// units away in about 0.25 seconds, well inside each 0.5-second wait.
			bullet.GetComponent<Projectile>().Set("_speed", 20f).Set("_timeToLive", 2f);
			GameObject target = SceneKit.Make("Target", null, typeof(BoxCollider), typeof(Shootable));
			target.transform.position = new Vector3(0f, 0f, 5f);
			// The target has 2 health and the emitter does 1 damage per single hit. One volley
			// fires only the hit signal, and a second one fires the lost-all-health signal.
			target.GetComponent<Shootable>().Set("_health", 2f).Set("_onHit", Signal(out hitLamp)).Set("_onLostAllHealth", Signal(out deadLamp));
			emitter = SceneKit.Make("Emitter", null, typeof(ProjectileEmitter));
			emitter.GetComponent<ProjectileEmitter>().Set("_projectile", bullet.GetComponent<Projectile>()).Set("_targets", new[] { target.transform })
				.Set("_singleHit", true).Set("_impactDamage", 1f);
		});
		EngineHost.Step();
		TriggerUtility.Trigger(emitter, null);
		EngineHost.RunSeconds(0.5f);
		Assert.False(hitLamp.activeSelf);
		Assert.True(deadLamp.activeSelf);
		TriggerUtility.Trigger(emitter, null);
		EngineHost.RunSeconds(0.5f);
		Assert.False(deadLamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	static GameObject FenceSwitch(ShockFenceActivator fence, ShockFenceState state, GameObject go = null)
	{
		// Puts the fence trigger on go when one is given, such as a zone, or on a new object named
		// after the state.
		go = go ?? SceneKit.Make("Switch " + state);
		go.AddComponent<ShockFenceTrigger>().Set("_shockFenceActivators", new[] { fence }).Set("_state", state);
		return go;
	}

	[Fact]
	public void AShockFenceSwitchesOnItsTriggerAfterItsDelayAndTheLastStateWins()
	{
		GameObject shock = null, onLamp = null, on = null, off = null;
		EngineHost.Build(() =>
		{
			MakePlayer(Vector3.zero);
			shock = SceneKit.Make("IdleShock");
			ShockFenceActivator fence = SceneKit.Make("Fence", null, typeof(ShockFenceActivator)).GetComponent<ShockFenceActivator>();
			// Both the on and off switches wait 0.5 seconds. The idle-shock object is the one the
			// test watches.
			fence.Set("_idleShock", shock).Set("_staticOn", Signal(out onLamp)).Set("_delayOn", 0.5f).Set("_delayOff", 0.5f);
			GameObject zone = Zone<OnPlayerTouch>("Zone", null);
			// The zone switches the fence off. Because the player stands inside it at the origin,
			// the Off request is made at the start.
			zone.GetComponent<OnPlayerTouch>().ObjectsToTrigger = new[] { FenceSwitch(fence, ShockFenceState.Off, zone) };
			on = FenceSwitch(fence, ShockFenceState.On);
			off = FenceSwitch(fence, ShockFenceState.Off);
		});
		EngineHost.RunSeconds(0.3f);
		Assert.True(shock.activeSelf);
		// At 0.3 seconds the shock is still active. By 0.7 seconds the 0.5-second off delay has
		// passed, and it is inactive.
		EngineHost.RunSeconds(0.4f);
		Assert.False(shock.activeSelf);
		TriggerUtility.Trigger(on, null);
		EngineHost.RunSeconds(0.2f);
		// Off comes 0.2 seconds after On, before On's 0.5-second delay is up. The shock stays off,
		// and the static-on signal never fires, which leaves the lamp active.
		TriggerUtility.Trigger(off, null);
		EngineHost.RunSeconds(1f);
		Assert.False(shock.activeSelf);
		Assert.True(onLamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A crab with its three animated parts, in a group under a group manager whose zone plays the track.</summary>
	static CrabGroupManager MakeCrabs(AudioTrack track, Vector3 position)
	{
		GameObject manager = SceneKit.Make("Crabs", null, typeof(AudioTrigger3D), typeof(CrabGroupManager));
		manager.GetComponent<AudioTrigger3D>().Tracks = new[] { track };
		GameObject group = SceneKit.Make("Group", manager.transform, typeof(CrabGroup));
		Crab crab = SceneKit.Make("Crab", group.transform, typeof(OnBatmanDash), typeof(Crab)).GetComponent<Crab>();
		crab.transform.position = position;
		((SphereCollider)crab.collider).radius = 3f;
		// Tap, Show, Hide and Reset clips are shared by all three parts. The legs' tap clips go
		// through _legTapAnims instead.
		PlayableAnimation[] anims = new[] { "Tap", "Show", "Hide", "Reset" }.Select(n => new PlayableAnimation { AnimationClip = new AnimationClip { name = n } }).ToArray();
		crab.Set("_legTapAnims", new[] { anims[0] }).Set("_audioTrackMechanic", track).Set("_batmanDashScript", crab.GetComponent<OnBatmanDash>());
		foreach (string part in new[] { "leg", "cap", "rattle" })
		{
			Animation animation = SceneKit.Make(part, crab.transform, typeof(Animation)).GetComponent<Animation>();
			// Legs are stored in _legs, while the other parts go in a field named _ plus the part
			// name, such as _cap.
			crab.Set(part == "leg" ? "_legs" : "_" + part, animation.gameObject);
			foreach (PlayableAnimation anim in anims)
			{
				animation.AddClip(anim.AnimationClip, anim.Name);
				// Each part gets a field named _ + part + Name + Anim for every animation, except
				// that legs skip Tap, which _legTapAnims already covers.
				if (part != "leg" || anim != anims[0])
				{
					crab.Set("_" + part + anim.Name + "Anim", anim);
				}
			}
		}
		group.GetComponent<CrabGroup>().Set("_crabs", new[] { crab });
		return manager.GetComponent<CrabGroupManager>().Set("_crabGroups", new[] { group.GetComponent<CrabGroup>() })
			.Set("_startCountdownOnThisBeat", 4).Set("_audioTrigger", manager.GetComponent<AudioTrigger3D>());
	}

	[Fact]
	public void TheBeatmobileNearACrabHidesItsGroupUntilTheSpikesCountdownEnds()
	{
		CrabGroupManager crabs = null;
		GameObject lamp = null;
		AudioTrack track = null;
		EngineHost.Build(() =>
		{
			track = Music();
			// The Beatmobile at z = 10 is 2 units from the crab at z = 8, inside the crab's
			// collider radius of 3.
			MakePlayer(new Vector3(0f, 0f, 10f), PlayerState.Beatmobile);
			crabs = MakeCrabs(track, new Vector3(0f, 0f, 8f));
			GameObject spikes = SceneKit.Make("Spikes", null, typeof(OnNoteOffset), typeof(CrabSpikes));
			// Child condition under the spikes, built on the crab manager's hidden state.
			SceneKit.Make("Armed", spikes.transform, typeof(IsCrabManagerHidden));
			spikes.GetComponent<OnNoteOffset>().Set("_track", track).Conditions = new Condition[0];
			spikes.GetComponent<CrabSpikes>().Set("_crabOrCrabGroup", crabs).Set("_onNote", spikes.GetComponent<OnNoteOffset>())
				.Set("_onCountdownFinished", Signal(out lamp));
		});
		EngineHost.RunSeconds(1f);
		// After 1 second the manager and its only group are hidden and the mechanic track is
		// muted.
		Assert.True(crabs.Hidden && crabs.CrabGroups[0].AllHidden && AudioSequencer.Instance.IsMuted(track));
		EngineHost.RunSeconds(4.5f);
		// 4.5 seconds later the countdown has ended: the crabs are shown again, the track plays,
		// and the countdown-finished signal has toggled the lamp off.
		Assert.False(crabs.Hidden || crabs.CrabGroups[0].AllHidden || AudioSequencer.Instance.IsMuted(track));
		Assert.False(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheBeatmobileNearACrabOutsideAGroupHidesItAndMutesItsTrack()
	{
		Crab crab = null;
		AudioTrack track = null;
		EngineHost.Build(() =>
		{
			track = Music();
			MakePlayer(new Vector3(0f, 0f, 10f), PlayerState.Beatmobile);
			CrabGroup group = MakeCrabs(track, new Vector3(0f, 0f, 8f)).CrabGroups[0];
			crab = group.GetComponentInChildren<Crab>();
			// Emptying the group's crab list leaves the crab under the group object but outside
			// its managed crabs, so only the crab's own reaction applies.
			group.Set("_crabs", new Crab[0]);
		});
		EngineHost.RunSeconds(1f);
		Assert.True(crab.IsHidden && AudioSequencer.Instance.IsMuted(track));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheQueenIsHurtByEachHitAndDiesBelowZero()
	{
		GameObject hurtLamp = null, deathLamp = null;
		EngineHost.Build(() =>
		{
			GameObject queen = SceneKit.Make("Queen", null, typeof(SphereCollider), typeof(Rigidbody), typeof(Queen));
			queen.rigidbody.isKinematic = true;
			queen.GetComponent<Queen>().Set("_health", 1).Set("_slider", SceneKit.Make("Bar", null, typeof(UISlider)).GetComponent<UISlider>())
				.Set("_onHurt", Signal(out hurtLamp)).Set("_onDeath", Signal(out deathLamp));
			// Two stings deal 1 damage each at the origin, overlapping the queen's collider.
			foreach (int i in new[] { 0, 1 })
			{
				SceneKit.Make("Sting", null, typeof(BoxCollider), typeof(QueenHurt)).GetComponent<QueenHurt>().Set("_damage", 1).collider.isTrigger = true;
			}
		});
		EngineHost.RunSeconds(0.2f);
		Assert.False(hurtLamp.activeSelf);
		Assert.False(deathLamp.activeSelf);
		// Starting at 1 health, two hits of 1 leave -1. The test expects both the hurt and death
		// lamps to have ended up off.
		Assert.Equal(-1, Queen.Instance.Health);
		Assert.Empty(EngineHost.Exceptions);
	}
}
