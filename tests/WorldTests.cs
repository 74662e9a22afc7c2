using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 9-12: forces, portals and possession; marines; soldiers; crabs, hazards and the boss. Each
/// scene holds the game's own player (PlayerInteractions, PlayerPollingStation, the Beatbuddy and
/// Beatmobile vehicles, the input managers) beside the pieces under test.
/// </summary>
public class WorldTests : GameTest
{
	const int PlayerLayer = 8, PlayerTriggerLayer = 9;

	/// <summary>The level's player as its scene holds it; the Beatbuddy stands at position.</summary>
	static GameObject MakePlayer(Vector3 position)
	{
		LayerMask.SetLayerName(PlayerLayer, "Player");
		LayerMask.SetLayerName(PlayerTriggerLayer, "PlayerTrigger");
		LayerMask.SetLayerName(10, "PlayerTeleport");
		GameObject prefabs = SceneKit.Make("Prefabs");
		prefabs.SetActive(false);
		TouchInputManager touch = SceneKit.Make("TouchInput", prefabs.transform, typeof(TouchInputManager)).GetComponent<TouchInputManager>();
		SceneKit.Make("Managers", null, typeof(PlayerPollingStation), typeof(ForceManager), typeof(InputDeviceManager))
			.GetComponent<InputDeviceManager>().Set("_mobile", new TouchInput { InputManagerPrefab = touch });
		GameObject holder = SceneKit.Make("Player");
		holder.tag = "Player";
		GameObject bb = Vehicle("Beatbuddy", holder, typeof(BB_Vehicle));
		bb.transform.position = position;
		GameObject zero = SceneKit.Make("HSM", bb.transform, typeof(HSMBBStateZero));
		zero.GetComponent<HSMBBStateZero>().Set("_initialState", SceneKit.Make("Idle", zero.transform, typeof(HSMBBStateIdle)).GetComponent<HSMBBStateIdle>());
		Vehicle("Beatmobile", holder, typeof(HSMBeatmobileVehicle));
		SceneKit.Make("CameraDistanceObject").tag = "CameraDistanceObject";
		holder.AddComponent<PlayerInteractions>();
		return bb;
	}

	static GameObject Vehicle(string name, GameObject holder, Type type)
	{
		GameObject v = SceneKit.Make(name, holder.transform, typeof(Rigidbody), typeof(SphereCollider), type);
		v.layer = PlayerLayer;
		v.rigidbody.useGravity = false;
		return v;
	}

	static AnimationCurve Curve(float value, float seconds)
	{
		return new AnimationCurve(new Keyframe(0f, value), new Keyframe(seconds, value));
	}

	[Fact]
	public void ABassdrumPushesThePlayerAway()
	{
		GameObject player = null;
		EngineHost.Build(() =>
		{
			player = MakePlayer(new Vector3(1f, 0f, 0f));
			GameObject drum = SceneKit.Make("Bassdrum", null, typeof(SphereCollider), typeof(BassdrumForce));
			drum.collider.isTrigger = true;
			((SphereCollider)drum.collider).radius = 2f;
			drum.GetComponent<BassdrumForce>()._force = Curve(2f, 0.5f);
		});
		EngineHost.RunSeconds(1f);
		Assert.Empty(EngineHost.Exceptions);
		Assert.True(player.transform.position.x > 2f, player.transform.position.ToString());
	}

	/// <summary>A child state of the given kind with transitions (kind, target) on it.</summary>
	static T State<T>(Transform parent, params (Type Kind, HSMState Target)[] transitions) where T : HSMState
	{
		GameObject go = SceneKit.Make(typeof(T).Name, parent, typeof(T));
		foreach ((Type kind, HSMState target) in transitions)
		{
			go.AddComponent(kind).Set("_targetState", target);
		}
		return go.GetComponent<T>();
	}

	/// <summary>A marine as the level holds it: manager, perception, agent and its state machine.</summary>
	static MarineManager MakeMarine(Vector3 position, Transform group = null)
	{
		if (MarineGlobalManager.Instance == null)
		{
			SceneKit.Make("Marines", null, typeof(MarineGlobalManager), typeof(CheckpointManager)).GetComponent<MarineGlobalManager>().MarineNormal
				= new MarineUnit { WanderValues = new MarineMovementValuesIdle(), ChaseValues = new MarineMovementValuesExcited(), Health = 2 };
		}
		GameObject marine = SceneKit.Make("Marine", group, typeof(NavMeshAgent), typeof(MarinePerception), typeof(OnBatmanDash), typeof(MarineManager));
		marine.transform.position = position;
		MarinePerception perception = marine.GetComponent<MarinePerception>();
		perception._playerLayer = 1 << PlayerLayer;
		perception.ViewingRadius = 10f;
		perception.FieldOfView = 90f;
		MarineStateZero zero = State<MarineStateZero>(marine.transform);
		MarineStateMovement movement = State<MarineStateMovement>(zero.transform);
		MarineStateDie die = State<MarineStateDie>(zero.transform);
		MarineStateHurt hurt = State<MarineStateHurt>(zero.transform, (typeof(MarineTHurtDie), die));
		movement.gameObject.AddComponent<MarineTMovementHurt>().Set("_targetState", hurt);
		MarineStateChase chase = State<MarineStateChase>(movement.transform);
		MarineStateReturn back = State<MarineStateReturn>(movement.transform, (typeof(MarineTReturnChase), chase));
		chase.gameObject.AddComponent<MarineTChaseReturn1>().Set("_targetState", back);
		MarineStateWander wander = State<MarineStateWander>(movement.transform, (typeof(MarineTWanderReturn2), back), (typeof(MarineTWanderChase), chase));
		back.gameObject.AddComponent<MarineTReturnWander>().Set("_targetState", wander);
		wander.TetherRadius = 20f;
		zero.Set("_initialState", movement);
		movement.Set("_initialState", wander);
		return marine.GetComponent<MarineManager>();
	}

	[Fact]
	public void AMarineThatSeesThePlayerChasesIt()
	{
		MarineManager marine = null;
		GameObject player = null;
		EngineHost.Build(() =>
		{
			player = MakePlayer(new Vector3(0f, 0f, 8f));
			marine = MakeMarine(Vector3.zero);
		});
		EngineHost.RunSeconds(1f);
		Assert.IsType<MarineStateChase>(marine.CurrentState);
		Assert.True(marine.transform.position.z > 2f, marine.transform.position.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>An object whose action flips lamp off when it is triggered.</summary>
	static GameObject Signal(out GameObject lamp)
	{
		lamp = SceneKit.Make("Lamp");
		GameObject signal = SceneKit.Make("Signal", null, typeof(GameObjectActivator));
		signal.GetComponent<GameObjectActivator>().Objects = new[] { lamp };
		signal.GetComponent<GameObjectActivator>().State = ToggleType.Toggle;
		return signal;
	}

	[Fact]
	public void AMarineKilledByAHazardReportsItsGroupDead()
	{
		GameObject lamp = null;
		MarineManager marine = null;
		EngineHost.Build(() =>
		{
			MakePlayer(new Vector3(30f, 0f, 0f));
			GameObject group = SceneKit.Make("Group", null, typeof(MarineGroupManager));
			group.GetComponent<MarineGroupManager>().Set("_onAllMarinesDead", Signal(out lamp));
			marine = MakeMarine(Vector3.zero, group.transform);
			marine.gameObject.AddComponent<SphereCollider>();
			marine.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			GameObject hazard = SceneKit.Make("Hazard", null, typeof(BoxCollider), typeof(OnMarineTouch), typeof(MarineKillAction));
			hazard.collider.isTrigger = true;
			hazard.GetComponent<OnMarineTouch>().ObjectsToTrigger = new[] { hazard };
			hazard.GetComponent<OnMarineTouch>().Conditions = new Condition[0];
		});
		EngineHost.RunSeconds(0.5f);
		Assert.True(marine == null);
		Assert.False(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A soldier in a group: manager, UnitySteer vehicle, radar, steerings and its state machine.</summary>
	static SoldierManager MakeSoldier(Vector3 position)
	{
		SceneKit.Make("Soldiers", null, typeof(SoldierLevelManager));
		GameObject group = SceneKit.Make("Group", null, typeof(SoldierGroupManager));
		Type[] steerings = { typeof(SteerForTargetReynolds), typeof(SteerForWanderReynolds), typeof(SteerForSeparation), typeof(SteerForTether) };
		GameObject soldier = SceneKit.Make("Soldier", group.transform, new[] { typeof(Rigidbody), typeof(NavMeshAgent), typeof(Radar), typeof(SoldierManager), typeof(SoldierVehicle) }.Concat(steerings).ToArray());
		soldier.transform.position = position;
		soldier.rigidbody.isKinematic = true;
		SoldierManager manager = soldier.GetComponent<SoldierManager>();
		manager.Set("_radar", soldier.GetComponent<Radar>());
		manager.Set("_steeringBehaviors", steerings.Select(t => (Steering)soldier.GetComponent(t)).ToList());
		SoldierStateZero zero = State<SoldierStateZero>(soldier.transform);
		SoldierStateMovement movement = State<SoldierStateMovement>(zero.transform);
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
	public void ASoldierNoticingThePlayerSteersTowardIt()
	{
		SoldierManager soldier = null;
		EngineHost.Build(() =>
		{
			MakePlayer(new Vector3(0f, 0f, 6f));
			soldier = MakeSoldier(Vector3.zero);
		});
		EngineHost.RunSeconds(2f);
		Assert.IsType<SoldierFindPlayer>(soldier.CurrentState);
		Assert.True(soldier.transform.position.z > 1f, soldier.transform.position.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASoldierLeapsAtANearPlayerAndHurtsIt()
	{
		GameObject player = null;
		EngineHost.Build(() =>
		{
			player = MakePlayer(new Vector3(0f, 0f, 2f));
			MakeSoldier(Vector3.zero);
		});
		EngineHost.RunSeconds(1f);
		Assert.Equal(24f, PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health));
		Assert.True(player.transform.position.z > 4f, player.transform.position.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}
}
