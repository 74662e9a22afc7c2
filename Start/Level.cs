using System;
using System.Collections.Generic;
using System.Linq;
using Evtevo.TriggerSystem;
using Managers;
using MiveRix;
using Ngui;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The first level, "Level_1_Mine_loader", as its scene file would hold it: the level's managers,
/// the player (Beatbuddy and the Beatmobile with their state machines and animation), the camera,
/// the HUD and complete screen, two checkpoints (each a chapter start), and one level part (a scene
/// loaded additively) holding a music zone, a punch tutorial zone, a beatpoint, a rock to punch and the
/// level end, and left of the start a Beatmobile section. The player starts at the origin; the level runs along +x.
/// </summary>
public static class Level
{
	public const string Name = "Level_1_Mine_loader";
	public const string PartName = "Level_1_Mine_Part_1";
	public const float CheckpointX = 10f;
	public const float BeatpointX = 5f;
	public const float EndX = 16f;
	/// <summary>Where the punchable rock lies on the path, before the level end (where the demo's tap punches).</summary>
	public const float PunchableX = 15f;
	/// <summary>Distance of the spikes beside the path (at -z, from the start to the second checkpoint); a health drop lies 3 further.</summary>
	public const float HazardZ = 4f;

	/// <summary>The track of the part's music zone (the part's scene refers to the level's asset).</summary>
	static AudioTrack MusicZoneTrack;
	/// <summary>The mechanic track whose notes (every beat) open the punchable rock's good-hit window.</summary>
	static AudioTrack PunchTrack;

	/// <summary>
	/// Opens the level alone through the game's chapter load (as IntroVideo starts it, from the loading
	/// screen): chapter 0 starts at the origin, chapter 1 at the second checkpoint with punch and stroke
	/// unlocked. Returns when the loading screen has closed and the player can move.
	/// </summary>
	public static void Open(int chapter = 0)
	{
		Scenes.Register();
		Application.StartWith(Scenes.Loading);
		GameObject host = new GameObject("ChapterLoader");
		UnityEngine.Object.DontDestroyOnLoad(host);
		MonoBehaviour loader = host.AddComponent<MonoBehaviour>();
		loader.StartCoroutine(LoadingManager.LoadChapter(Name, 0, chapter, loader.StartCoroutine));
		for (int i = 0; i < 600 && (LoadingManager.Instance != null || !PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CanMove, null)); i++)
		{
			EngineHost.Step();
		}
	}

	public static void Build()
	{
		GameObject prefabs = Make("Prefabs", null);
		prefabs.SetActive(false);
		AudioTrack track = Track("Mine_Theme", 16);
		AudioTrack snare = Track("Mine_Snare", 4, 1, 3);
		AudioTrack bass = MusicZoneTrack = Track("Mine_Bass", 16);
		PunchTrack = Track("Mine_Punch", 4, 0, 1, 2, 3);
		GameObject managers = Make("Managers", null, typeof(LevelProgressManager), typeof(LevelTimeManager), typeof(BeatpointManager),
			typeof(ForceManager), typeof(AttackControllerManager), typeof(PauseManager), typeof(CheckpointManager), typeof(ChapterManager),
			typeof(DynLevelPartManager), typeof(DynLevelPart), typeof(SoundInfoModeManager), typeof(PostEffectManagerHurt), typeof(DialogManager),
			typeof(TouchRaycastManager));
		managers.GetComponent<LevelProgressManager>().Set("_leveldataToLoad", LevelProgressManager.LevelEnum.Level1).SaveLoadID = 1;
		managers.GetComponent<LevelTimeManager>().SaveLoadID = 2;
		managers.GetComponent<BeatpointManager>().Set("_beatPointSpwanerIds", new[] { 1 }).Set("_staticBeatpointCount", 1).SaveLoadID = 3;
		AttackControllerManager attacks = managers.GetComponent<AttackControllerManager>();
		attacks.Set("_attackNormal", new AttackDataNormal { Damage = 1, HitCenterDistance = 1.5f, HitRadius = 1.5f, Delay = 0.1f });
		DynLevelPart part = managers.GetComponent<DynLevelPart>().Set("_levelPartRootObjectName", PartName);
		GameObject audio = Make("AudioSequencer", null, typeof(AudioTrackReplacementSettings), typeof(AudioSequencer));
		audio.GetComponent<AudioSequencer>().Set("_allTracks", new[] { track, bass, snare, PunchTrack }).LoadPriority = 0;
		audio.GetComponent<AudioSequencer>().Set("_saveLoadId", 4);

		managers.GetComponent<SoundInfoModeManager>().Set("_effectAnimationClip", Effects[0]).NoiseTrack = Track("Mine_Noise", 16);
		managers.GetComponent<PostEffectManagerHurt>().Set("_effectAnimationClip", Effects[1]).Set("_effectAnimationClipMobile", Effects[2]);

		PlayerInteractions player = Player(prefabs.transform, snare);
		MainCamera();
		Hud(player, managers.GetComponent<PostEffectManagerHurt>());
		Stroke(player);
		BeatmobileGun(player, audio.GetComponent<AudioSequencer>(), track, snare);

		Checkpoint chapter = Checkpoint("Checkpoint_Chapter_0", Vector3.zero, part, track);
		Checkpoint second = Checkpoint("Checkpoint_1", new Vector3(CheckpointX, 0f, 0f), part, track);
		managers.GetComponent<CheckpointManager>().Set("_allCheckpoints", new List<Checkpoint> { chapter, second });
		managers.GetComponent<ChapterManager>().Set("_chapters", new List<Checkpoint> { chapter, second });
		Progress(managers);
	}

	/// <summary>The level part: tagged "LevelPart", named as its scene; found by DynLevelPart after the additive load.</summary>
	public static void BuildPart()
	{
		GameObject root = Make(PartName, null);
		root.tag = "LevelPart";
		GameObject music = Make("MusicZone", root.transform, typeof(AudioTrigger3D));
		music.transform.position = new Vector3(8f, 0f, 0f);
		music.GetComponent<AudioTrigger3D>().Set("_tracks", new[] { MusicZoneTrack }).Set("_maxDistance", 20).Set("_minDistance", 10);
		GameObject zone = Zone("PunchTutorial", root.transform, new Vector3(2f, 0f, 0f), typeof(SetGlobalProgressSetting));
		zone.GetComponent<SetGlobalProgressSetting>().Set("_setting", GlobalProgressManager.Settings.PunchUnlocked).Set("_value", true);
		GameObject beatpoint = Make("Beatpoint", root.transform, typeof(SphereCollider), typeof(Rigidbody), typeof(BeatpointCollectable));
		beatpoint.transform.position = new Vector3(BeatpointX, 0f, 0f);
		beatpoint.GetComponent<Collider>().isTrigger = true;
		beatpoint.GetComponent<Rigidbody>().useGravity = false;
		beatpoint.GetComponent<BeatpointCollectable>().Set("_enablePlayerFindBehaviour", false).Id = 1;
		beatpoint.layer = LayerMask.NameToLayer("Collectable");
		GameObject end = Box("LevelEnd", root.transform, new Vector3(EndX, 0f, 0f), typeof(LevelComplete));
		end.GetComponent<LevelComplete>().Set("_levelToLoad", Scenes.First).Set("_backToMenu", true).Set("_timeToChangeLevel", 1f);
		Punchable(root.transform);
		BeatmobileSection(root.transform);
		ProgressPart(root.transform);
	}

	/// <summary>A rock on the path that a punch on the punch track's note breaks (destroys); a punch off the note only cracks it.</summary>
	static void Punchable(Transform part)
	{
		GameObject rock = Make("PunchRock", part, typeof(SphereCollider), typeof(OnPunch));
		rock.transform.position = new Vector3(PunchableX, 0f, 0f);
		rock.GetComponent<SphereCollider>().isTrigger = true;
		GameObject crumble = Make("Crumble", rock.transform, typeof(Destroy));
		crumble.GetComponent<Destroy>().Set("_object", rock);
		GameObject cracks = Make("Cracks", rock.transform);
		cracks.SetActive(false);
		GameObject crack = Make("Crack", rock.transform, typeof(GameObjectActivator));
		crack.GetComponent<GameObjectActivator>().Set("_objects", new[] { cracks }).Set("_state", ToggleType.OneEnable);
		rock.GetComponent<OnPunch>().Set("_track", PunchTrack).Set("_receiveDuration", 0.3f).Set("_onGoodHit", crumble).Set("_onBadHit", crack);
	}

	/// <summary>
	/// A looping track of the given beats (120 bpm) as the sequencer's AudioTrack asset holds it: with notes,
	/// a mechanic track whose MIDI notes (on those beats) drive events; without, one silent section.
	/// </summary>
	public static AudioTrack Track(string name, int beats, params int[] notes)
	{
		AudioTrack track = ScriptableObject.CreateInstance<AudioTrack>();
		track.name = name;
		track.Set("_loopDuration", beats).Set("_maxVolume", 1f);
		if (notes.Length == 0)
		{
			AudioSection section = EngineHost.Deserialized(new AudioSection());
			section.Set("_clip", AudioClip.Create(name, 44100 * beats / 2, 2, 44100, false)).Set("_end", beats).Set("_duration", beats);
			track.Set("_audioSections", new[] { section });
			return track;
		}
		MidiSample midi = ScriptableObject.CreateInstance<MidiSample>();
		midi.SetValues(120f, 96, notes.Select((beat, i) => new MidiNote("Snare", 2, 3, beat * 500000, 100000, i)).ToArray());
		midi.Length = beats * 0.5f;
		return track.Set("_midiSample", midi);
	}

	/// <summary>A checkpoint: reached through a player trigger; the chapter one also starts the level's music.</summary>
	static Checkpoint Checkpoint(string name, Vector3 at, DynLevelPart part, AudioTrack track)
	{
		GameObject go = Zone(name, null, at, typeof(Checkpoint));
		Checkpoint cp = go.GetComponent<Checkpoint>();
		GameObject respawn = Make("Respawn", go.transform);
		cp.Set("_levelPartsToBeLoaded", new[] { part }).Set("_respawnPoint", respawn.transform);
		cp.AudioTracksToStart = new[] { track };
		cp.Volumes = new[] { 1f };
		cp.Mutes = new[] { false };
		return cp;
	}

	/// <summary>A trigger box that runs the actions on its own object when the player touches it.</summary>
	static GameObject Zone(string name, Transform parent, Vector3 at, params Type[] actions)
	{
		GameObject go = Box(name, parent, at, new[] { typeof(OnPlayerTouch) }.Concat(actions).ToArray());
		go.GetComponent<OnPlayerTouch>().ObjectsToTrigger = new[] { go };
		return go;
	}

	/// <summary>A trigger box across the path (1 wide, 20 deep) at the point, holding the components.</summary>
	static GameObject Box(string name, Transform parent, Vector3 at, params Type[] components)
	{
		GameObject go = Make(name, parent, new[] { typeof(BoxCollider) }.Concat(components).ToArray());
		go.transform.position = at;
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = new Vector3(1f, 4f, 20f);
		return go;
	}

	/// <summary>A blank clip of the given length (its one curve animates nothing).</summary>
	public static AnimationClip Clip(string name, float seconds = 0.5f)
	{
		AnimationClip clip = new AnimationClip { name = name };
		clip.SetCurve("-", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(seconds, 0f)));
		return clip;
	}

	// ---- The player ----

	static PlayerInteractions Player(Transform prefabs, AudioTrack snare)
	{
		Make("PlayerPollingStation", null, typeof(PlayerPollingStation));
		GameObject holder = Make("Player", null, typeof(PlayerInteractions), typeof(InputDeviceManager), typeof(BBSave));
		holder.tag = "Player";
		holder.GetComponent<BBSave>().SaveLoadID = 5;
		TouchInput touch = (TouchInput)holder.GetComponent<InputDeviceManager>().Get("_mobile");
		touch.InputManagerPrefab = TouchControls(prefabs);

		GameObject bb = Vehicle("Beatbuddy", holder.transform, typeof(BB_Vehicle), typeof(CollisionDetectionBB), typeof(BatmanDashManager),
			typeof(ComboDashManager), typeof(NavMeshAgent), typeof(BeatbuddyPossessed), typeof(CanDestroyBubbles), typeof(HSMBBStateZero));
		bb.tag = "Beatbuddy";
		bb.GetComponent<BatmanDashManager>().Set("_layerEnemies", (LayerMask)LayerMask.GetMask("Enemies"));
		bb.GetComponent<ComboDashManager>().Set("_layerEnemies", (LayerMask)LayerMask.GetMask("Enemies"));
		BeatbuddyStates(bb.GetComponent<HSMBBStateZero>());
		BeatbuddyAnimation(bb.transform);

		GameObject bm = Vehicle("Beatmobile", holder.transform, typeof(HSMBeatmobileVehicle), typeof(NavMeshAgent), typeof(BeatmobilePossessed),
			typeof(HSMBMStateZero));
		BeatmobileStates(bm.GetComponent<HSMBMStateZero>(), snare);
		return holder.GetComponent<PlayerInteractions>();
	}

	static GameObject Vehicle(string name, Transform parent, params Type[] components)
	{
		GameObject go = Make(name, parent, new[] { typeof(Rigidbody), typeof(SphereCollider) }.Concat(components).ToArray());
		go.layer = LayerMask.NameToLayer("Player");
		go.GetComponent<SphereCollider>().radius = 0.5f;
		go.GetComponent<Rigidbody>().useGravity = false;
		go.GetComponent<Rigidbody>().drag = 4f;
		go.GetComponent<PlayerVehicle>().Set("_collisionLayers", (LayerMask)LayerMask.GetMask("Wall"));
		return go;
	}

	/// <summary>The touch controls (a prefab that InputDeviceManager instantiates): the on-screen stick and pads, bottom left.</summary>
	static TouchInputManager TouchControls(Transform prefabs)
	{
		GameObject go = Make("TouchInputManager", prefabs, typeof(TouchInputManager));
		TouchInputManager manager = go.GetComponent<TouchInputManager>();
		string[] pads = { "_movement", "_buttonA", "_buttonB", "_buttonX", "_buttonRB", "_buttonPause" };
		for (int i = 0; i < pads.Length; i++)
		{
			GameObject pad = Make(pads[i].TrimStart('_'), go.transform, typeof(GUITexture), typeof(JoystickS));
			pad.GetComponent<GUITexture>().pixelInset = new Rect(10f + 60f * i, 10f, 50f, 50f);
			// Pads take only the touches that begin on them (a stick would take any on the left half).
			JoystickS joystick = pad.GetComponent<JoystickS>();
			joystick.touchPad = joystick.forceTouchZone = true;
			joystick.touchZone = pad.GetComponent<GUITexture>().pixelInset;
			manager.Set(pads[i], joystick);
		}
		return manager;
	}

	/// <summary>A state object under parent, with its transitions (in priority order).</summary>
	static HSMState State(Type state, Transform parent, params Type[] transitions)
	{
		GameObject go = Make(state.Name, parent, new[] { state }.Concat(transitions).ToArray());
		return go.GetComponent<HSMState>();
	}

	static void Initial(HSMState composite, HSMState initial)
	{
		composite.Set("_initialState", initial);
	}

	/// <summary>Beatbuddy's gameplay states: Common holds the regular play, Movement the free swimming.</summary>
	static void BeatbuddyStates(HSMState zero)
	{
		Transform z = zero.transform;
		HSMState common = State(typeof(HSMBBStateCommon), z, typeof(HSMTCommonHurt1), typeof(HSMTCommonBullet1), typeof(HSMTCommonFreeze1),
			typeof(HSMTAnyToDialog), typeof(HSMTAnyToSuccessDance));
		HSMState movement = State(typeof(HSMBBStateMovement), common.transform, typeof(HSMTMovementBounceOff), typeof(HSMTMovementRotate));
		Transform c = common.transform, m = movement.transform;
		HSMState idle = State(typeof(HSMBBStateIdle), m, typeof(HSMTIdleAttack1), typeof(HSMTIdleStroke1), typeof(HSMTIdleSwim1));
		State(typeof(HSMBBStateSwim), m, typeof(HSMTSwimAttack1), typeof(HSMTSwimStroke1), typeof(HSMTSwimIdle1));
		State(typeof(HSMBBStateStroke), m, typeof(HSMTStrokeAttack1), typeof(HSMTStrokeBounceBack1), typeof(HSMTStrokeStroke1), typeof(HSMTStrokePaddle1),
			typeof(HSMTStrokePaddle2), typeof(HSMTStrokeSwim1), typeof(HSMTStrokeIdle1));
		State(typeof(HSMBBStatePaddle), m, typeof(HSMTPaddleAttack1), typeof(HSMTPaddleBounceBack1), typeof(HSMTPaddleSwim1));
		State(typeof(HSMBBStateAttackStandard), c, typeof(HSMTAttackStandardBounceOff), typeof(HSMTAttackStandardStroke), typeof(HSMTAttackStandardSwim),
			typeof(HSMTAttackStandardIdle));
		State(typeof(HSMBBStateAttackCombo), c, typeof(HSMTAttackComboCombo1), typeof(HSMTAttackComboSwim1), typeof(HSMTAttackComboIdle1));
		State(typeof(HSMBBStateAttackComboDash), c, typeof(HSMTAttackComboDashAttackComboDashFinish), typeof(HSMTDashToSwim1), typeof(HSMTAttackComboDashIdle));
		State(typeof(HSMBBStateAttackComboDashFinish), c, typeof(HSMTAttackComboDashFinishCombo1), typeof(HSMTAttackComboDashFinishSwim1),
			typeof(HSMTAttackComboDashFinishIdle1));
		State(typeof(HSMBBStateAttackBatmanDash), c, typeof(HSMTAttackBatmanDashBatmanDashFinish1), typeof(HSMTAttackBatmanDashSwim), typeof(HSMTDashToIdle));
		State(typeof(HSMBBStateAttackBatmanDashFinish), c, typeof(HSMTAttackBatmanDashFinishInterupted), typeof(HSMTAttackBatmanDashFinishBatmanDash),
			typeof(HSMTAttackBatmanDashFinishAttackStandard), typeof(HSMTAttackBatmanDashFinishStroke), typeof(HSMTAttackBatmanDashFinishSwim),
			typeof(HSMTAttackBatmanDashFinishIdle1));
		State(typeof(HSMBBStateBounceBack), c, typeof(HSMTBounceBackBounceBackBullet), typeof(HSMTBounceBackIdle1));
		State(typeof(HSMBBStateBounceBackBullet), c, typeof(HSMTBounceBackBulletStroke1), typeof(HSMTBounceBackBulletIdle1));
		State(typeof(HSMBBStateRotate), c, typeof(HSMTRotateIdle1));
		State(typeof(HSMBBStateHurt), z, typeof(HSMTHurtDie1), typeof(HSMTHurtToBullet), typeof(HSMTHurtIdle));
		State(typeof(HSMBBStateDie), z, typeof(HSMTDieIdle1));
		State(typeof(HSMBBStateBullet), z, typeof(HSMTBulletHurt1), typeof(HSMTBulletBounceBack1), typeof(HSMTBulletBounceBack2), typeof(HSMTBulletBullet1),
			typeof(HSMTBulletStroke), typeof(HSMTBulletSwim1), typeof(HSMTBulletIdle1));
		State(typeof(HSMBBStateFreeze), z, typeof(HSMTFreezeIdle1));
		State(typeof(HSMBBStateDialog), z, typeof(HSMTDialogToIdle));
		State(typeof(HSMBBStateSuccessDance), z, typeof(HSMTSuccessDanceIdle1), typeof(HSMTSuccessDanceIdle2));
		Initial(zero, common);
		Initial(common, movement);
		Initial(movement, idle);
	}

	/// <summary>The animation transitions and the animation state each leads to.</summary>
	static readonly (Type Transition, Type Target)[] AnimTransitions =
	{
		(typeof(TBBAnimToDie), typeof(HSMBBAnimationStateDie)), (typeof(TBBAnimToHurt), typeof(HSMBBAnimationStateHurt)),
		(typeof(TBBAnimToBullet), typeof(HSMBBAnimationStateBullet)), (typeof(TBBAnimToBounceBackBullet), typeof(HSMBBAnimationStateBounceBackBullet)),
		(typeof(TBBAnimToBounceBack), typeof(HSMBBAnimationStateBounceBack)), (typeof(TBBAnimToSuccessDance), typeof(HSMBBAnimationStateSuccessDance)),
		(typeof(TBBAnimToAttackDash), typeof(HSMBBAnimationStateAttackDash)), (typeof(TBBAnimToBatmanDashFinish), typeof(HSMBBAnimationStateAttackBatmanDashFinish)),
		(typeof(TBBAnimToAttackCombo), typeof(HSMBBAnimationStateAttackCombo)), (typeof(TBBAnimToAttackNormal), typeof(HSMBBAnimationStateAttackStandard)),
		(typeof(TBBAnimToRotate), typeof(HSMBBAnimationStateRotate)), (typeof(TBBAnimToPaddle), typeof(HSMBBAnimationStatePaddle)),
		(typeof(TBBAnimToStroke), typeof(HSMBBAnimationStateStroke)), (typeof(TBBAnimToSwim), typeof(HSMBBAnimationStateSwim)),
		(typeof(TBBAnimToDialogIdle), typeof(HSMBBAnimationStateIdle)), (typeof(TBBAnimToFreezeIdle), typeof(HSMBBAnimationStateIdle)),
		(typeof(TBBAnimToIdle), typeof(HSMBBAnimationStateIdle))
	};

	/// <summary>
	/// Beatbuddy's sprite model: BBAnimationVehicle places it, BBAnimationController plays its clips, and the
	/// animation states (under AnimationZero) follow the gameplay state. Each state leaves by the
	/// transitions to the other states; the idle states turn among themselves.
	/// </summary>
	static void BeatbuddyAnimation(Transform bb)
	{
		GameObject anim = Make("BeatbuddyAnimation", bb, typeof(BBAnimationVehicle), typeof(BBAnimationController), typeof(HSMBBAnimationStateZero));
		GameObject model = Make("Model", anim.transform, typeof(Animation));
		Transform pivot = Make("Pivot", model.transform).transform;
		Transform shoulderLeft = Make("ShoulderLeft", model.transform).transform;
		Make("ArmLeft", shoulderLeft);
		Transform shoulderRight = Make("ShoulderRight", model.transform).transform;
		// The hands are beside the body, so a carried pickup does not sit inside Beatbuddy's collider.
		shoulderLeft.localPosition = new Vector3(-1f, 0f, 0f);
		shoulderRight.localPosition = new Vector3(1f, 0f, 0f);
		GameObject plane = Make("AnimationPlane", anim.transform);
		plane.tag = "BeatbuddyPlane";
		GameObject spriteCam = Make("SpriteCamera", anim.transform, typeof(Camera));
		spriteCam.tag = "BeatbuddyCamera";
		spriteCam.transform.localPosition = new Vector3(0f, 10f, 0f);
		anim.GetComponent<BBAnimationVehicle>().Set("_model", model.transform).Set("_pivotBodyPart", pivot).Set("_animationPlane", plane.transform)
			.Set("_spriteCam", spriteCam.GetComponent<Camera>());
		anim.GetComponent<BBAnimationController>().Set("_animation", model.GetComponent<Animation>()).Set("_shoulderLeft", shoulderLeft)
			.Set("_shoulderRight", shoulderRight).Set("_handLeft", shoulderLeft).Set("_handRight", shoulderRight);

		HSMState zero = anim.GetComponent<HSMState>();
		Transform z = anim.transform;
		HSMState idle = State(typeof(HSMBBAnimationStateIdle), z, Leaving(typeof(HSMBBAnimationStateIdle)));
		HSMState idleDefault = State(typeof(HSMBBAnimationStateIdleDefault), idle.transform, typeof(TBBAnimToIdleStream), typeof(TBBAnimToIdleDance1));
		State(typeof(HSMBBAnimationStateIdleDance1), idle.transform, typeof(TBBAnimToIdleDefault));
		State(typeof(HSMBBAnimationStateIdleStream), idle.transform, typeof(TBBAnimToIdleDefault2));
		foreach ((Type _, Type target) in AnimTransitions.Where(t => t.Target != typeof(HSMBBAnimationStateIdle)))
		{
			List<Type> leaving = Leaving(target).ToList();
			leaving.Insert(0, typeof(TBBAnimFallbackTransition));
			if (target == typeof(HSMBBAnimationStateStroke))
			{
				leaving.Insert(0, typeof(TBBAnimStrokeToStroke));
			}
			if (target == typeof(HSMBBAnimationStateAttackCombo))
			{
				leaving.Insert(0, typeof(TBBAnimComboToCombo));
			}
			if (target == typeof(HSMBBAnimationStateSwim))
			{
				leaving.Insert(0, typeof(TBBAnimSwimToIdle));
			}
			State(target, z, leaving.ToArray());
		}
		Initial(zero, idle);
		Initial(idle, idleDefault);

		Animation animation = model.GetComponent<Animation>();
		anim.GetComponent<BBAnimationController>().Set("_carryAnimationIdle", Playable(animation, "carry_idle"))
			.Set("_carryAnimationMovement", Playable(animation, "carry_move"));
		foreach (HSMState state in anim.GetComponentsInChildren<HSMState>(true))
		{
			Clips(state, animation);
		}
	}

	static Type[] Leaving(Type state)
	{
		return AnimTransitions.Where(t => t.Target != state).Select(t => t.Transition).ToArray();
	}

	/// <summary>Gives each playable animation field of the state (single or array) blank clips, added to the animation.</summary>
	static void Clips(HSMState state, Animation animation)
	{
		foreach (System.Reflection.FieldInfo f in state.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Where(f => f.IsDefined(typeof(SerializeField), true)))
		{
			string name = state.GetType().Name.Replace("HSMBBAnimationState", "") + f.Name;
			if (typeof(PlayableAnimation).IsAssignableFrom(f.FieldType))
			{
				f.SetValue(state, Playable(animation, name, f.FieldType));
			}
			else if (f.FieldType.IsArray && typeof(PlayableAnimation).IsAssignableFrom(f.FieldType.GetElementType()))
			{
				Array items = Array.CreateInstance(f.FieldType.GetElementType(), 3);
				for (int i = 0; i < items.Length; i++)
				{
					items.SetValue(Playable(animation, name + i, f.FieldType.GetElementType()), i);
				}
				f.SetValue(state, items);
			}
		}
	}

	static PlayableAnimation Playable(Animation animation, string name, Type type = null)
	{
		PlayableAnimation playable = (PlayableAnimation)EngineHost.Deserialized(Activator.CreateInstance(type ?? typeof(PlayableAnimation)));
		playable.AnimationClip = Clip(name);
		animation.AddClip(playable.AnimationClip, name);
		return playable;
	}

	/// <summary>The Beatmobile's states: Global holds the driving (Movement: idle, beat, snare); hurt, die, freeze and dialog beside it.</summary>
	static void BeatmobileStates(HSMState zero, AudioTrack snare)
	{
		Transform z = zero.transform;
		HSMState global = State(typeof(HSMBMStateGlobal), z, typeof(HSMBMTMovementToDie), typeof(HSMBMTMovementHurt), typeof(HSMBMTMovementToFreeze),
			typeof(HSMBMTAnyToDialog));
		HSMState movement = State(typeof(HSMBMStateMovement), global.transform, typeof(HSMBMTCancelMovementToIdle));
		HSMState idle = State(typeof(HSMBMStateIdle), movement.transform, typeof(HSMBMTIdleToBeat));
		HSMState beat = State(typeof(HSMBMStateBeat), movement.transform, typeof(HSMBMTBeatToSnare), typeof(HSMBMTAnyToIdle));
		beat.GetComponent<HSMBMTBeatToSnare>().Set("_snareTrack", snare);
		beat.Set("_movementData", Drive(30f, 0.4f)).Set("_movementDataTouch", Drive(30f, 0.4f));
		State(typeof(HSMBMStateSnare), movement.transform, typeof(HSMBMTSnareToBeat)).Set("_movementData", Drive(60f, 0.3f));
		State(typeof(HSMBMStateHurt), z, typeof(HSMBMTHurtDie), typeof(HSMBMTHurtIdle));
		State(typeof(HSMBMStateDie), z, typeof(HSMBMTDieIdle));
		State(typeof(HSMBMStateFreeze), z, typeof(HSMBMTFreezeToIdle));
		State(typeof(HSMBMStateDialog), z, typeof(HSMBMTDialogToIdle));
		Initial(zero, global);
		Initial(global, movement);
		Initial(movement, idle);
	}

	/// <summary>Beatmobile driving: a push that fades out over the seconds after each beat (or dash start), and a light drag.</summary>
	static BeatmobileMovmentData Drive(float force, float seconds)
	{
		return new BeatmobileMovmentData
		{
			InputForceMultiplier = new AnimationCurve(new Keyframe(0f, force), new Keyframe(seconds, 0f)),
			DragForceMagnitude = new AnimationCurve(new Keyframe(0f, 1f))
		};
	}

	// ---- Camera and HUD ----

	/// <summary>The camera's effect clips: sound info mode, hurt, hurt on mobile.</summary>
	static readonly AnimationClip[] Effects = { Clip("SoundInfoModeEffect", 1f), Clip("HurtEffect", 1f), Clip("HurtEffectMobile", 1f) };

	/// <summary>
	/// The top-down main camera with its movement, polling station and state machine (Global, then following
	/// Beatbuddy; the Beatmobile, bullet, follow-spline, fixed-position and back-to-player states with their
	/// transitions), its effect animations and reverb, and the kill triggers at the view's edges.
	/// </summary>
	static void MainCamera()
	{
		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(AudioReverbFilter), typeof(ReverbFilterFader),
			typeof(Animation), typeof(DepthOfFieldScatter), typeof(CameraPollingStation), typeof(CameraMovement), typeof(CameraSave), typeof(HSMCameraStateZero));
		cam.tag = "MainCamera";
		foreach (AnimationClip clip in Effects)
		{
			cam.GetComponent<Animation>().AddClip(clip, clip.name);
		}
		cam.GetComponent<ReverbFilterFader>().Settings = new List<ReverbFilterFader.ReverbSettings>
		{
			new ReverbFilterFader.ReverbSettings { Name = "Normal", dryLevel = 0f, room = -10000f },
			new ReverbFilterFader.ReverbSettings { Name = "SoundInfoMode", dryLevel = -1000f, room = 0f, decayTime = 2f }
		};
		GameObject kill = Make("KillTriggers", cam.transform, typeof(CameraKillTriggerAdjustments));
		foreach (string side in new[] { "_topTrigger", "_bottomTrigger", "_leftTrigger", "_rightTrigger" })
		{
			kill.GetComponent<CameraKillTriggerAdjustments>().Set(side, Make(side.TrimStart('_'), kill.transform, typeof(BoxCollider)));
		}
		cam.transform.position = new Vector3(0f, 30f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		// What ReactOnPlayerDistance measures from: the centre of the camera's view.
		Make("CameraDistanceObject", cam.transform).tag = "CameraDistanceObject";
		cam.GetComponent<CameraSave>().SaveLoadID = 6;
		HSMState global = State(typeof(HSMCameraStateGlobal), cam.transform);
		Type[] toModes = { typeof(HSMTCAnyToFollowSpline), typeof(HSMTCAnyToFixedPosition), typeof(HSMTCAnyToPlayerForm) };
		HSMState follow = State(typeof(HSBCameraStateBeatBuddy), global.transform, toModes);
		HSMState beatmobile = State(typeof(HSMCameraStateBeatmobile), global.transform, toModes);
		HSMState bullet = State(typeof(HSMCameraStateBullet), global.transform, toModes);
		HSMState back = State(typeof(HSMCameraStateGoBackToPlayer), global.transform, typeof(HSMTCAnyToFollowSpline), typeof(HSMTCAnyToFixedPosition),
			typeof(HSMTCGoBackToPlayerFinished));
		HSMState spline = State(typeof(HSMCameraStateFollowSpline), global.transform, typeof(HSMTCFollowSplineGoBackToPlayer));
		GameObject splineMover = Make("SplineMover", spline.transform, typeof(Rigidbody), typeof(SplineMover));
		splineMover.GetComponent<SplineMover>().Set("_objectToMove", splineMover.transform).Set("_speed", 1f).enabled = false;
		spline.Set("_splineMover", splineMover.GetComponent<SplineMover>());
		HSMState fixedPosition = State(typeof(HSMCameraStateFixedPosition), global.transform, typeof(HSMTCAnyToFollowSpline),
			typeof(HSMTCFixedPositionGoBackToPlayer));
		foreach (HSMState state in new[] { follow, beatmobile, bullet, back, spline, fixedPosition })
		{
			state.Set("_targetHeight", 30f).Set("_maxAccelerationHeight", 10f).Set("_maxAccelerationPosition", 10f);
		}
		Initial(cam.GetComponent<HSMState>(), global);
		Initial(global, follow);
	}

	/// <summary>The HUD: the player panels, the beatpoint counter, the hurt overlay, the fade panel and the level complete screen.</summary>
	static void Hud(PlayerInteractions player, PostEffectManagerHurt hurt)
	{
		GameObject root = Make("UI Root (HUD)", null, typeof(UIRoot));
		root.tag = "HUDRoot";
		Make("Camera", root.transform, typeof(Camera), typeof(UICamera));
		GameObject bbPanel = Make("BeatbuddyPanel", root.transform, typeof(UIPanel));
		GameObject bmPanel = Make("BeatmobilePanel", root.transform, typeof(UIPanel));
		bmPanel.SetActive(false);
		player.Set("_beatbuddyPanel", bbPanel.GetComponent<UIPanel>())
			.Set("_beatmobilePanel", bmPanel.GetComponent<UIPanel>());
		GameObject beatpoints = Make("BeatpointGUI", bbPanel.transform, typeof(UIPanel), typeof(BeatpointGUI));
		Make("Count", beatpoints.transform, typeof(UILabel));
		hurt.Set("_hurtTextureMobile", Make("HurtOverlay", root.transform, typeof(UISprite)).GetComponent<UISprite>());
		GameObject fade = Make("FadePanel", root.transform, typeof(UIPanel), typeof(FadeUtility));
		fade.tag = "PanelFade";
		fade.GetComponent<UIPanel>().alpha = 0f;
		Make("Black", fade.transform, typeof(UISprite));
		CompleteScreen(root.transform);
	}

	/// <summary>The level complete screen with its touch widgets (the game takes those on every device here).</summary>
	static void CompleteScreen(Transform parent)
	{
		GameObject go = Make("CompleteScreen", parent, typeof(CompleteScreenGUI));
		CompleteScreenGUI screen = go.GetComponent<CompleteScreenGUI>();
		foreach (string panel in new[] { "_widgetsFadeOut", "_widgetsCompletePC", "_widgetsCompleteTouch", "_widgetsOutroMovie", "_widgetsConventionDemoEnd" })
		{
			screen.Set(panel, Make(panel.TrimStart('_'), go.transform, typeof(UIPanel)).GetComponent<UIPanel>());
		}
		Transform touch = ((UIPanel)screen.Get("_widgetsCompleteTouch")).transform;
		Transform pc = ((UIPanel)screen.Get("_widgetsCompletePC")).transform;
		foreach (string label in new[] { "_beatpointsNumberLabel", "_beatpointsLabel", "_timeNumberLabel", "_timeLabel", "_timeLabelNoTime" })
		{
			screen.Set(label + "Touch", Make(label + "Touch", touch, typeof(UILabel)).GetComponent<UILabel>());
			screen.Set(label + "PC", Make(label + "PC", pc, typeof(UILabel)).GetComponent<UILabel>());
		}
		foreach (string sprite in new[] { "_beatpointsSprite", "_timeSprite" })
		{
			screen.Set(sprite + "Touch", Make(sprite + "Touch", touch, typeof(UISprite)).GetComponent<UISprite>());
			screen.Set(sprite + "PC", Make(sprite + "PC", pc, typeof(UISprite)).GetComponent<UISprite>());
		}
		screen.Set("_pressAnyButton", Make("PressAnyButton", pc, typeof(UILabel)).GetComponent<UILabel>());
		GameObject button = Make("Continue", touch, typeof(BoxCollider), typeof(Animation));
		button.GetComponent<Animation>().AddClip(Clip("Button_rotate"), "Button_rotate");
		screen.Set("_touchContinueButton", button).Set("_extrasAnimName", "Record").Set("_timeCountSpeed", 60).Set("_beatpointCountSpeed", 10);
		screen.Set("_extraAnimsTouch", Records(touch)).Set("_extraAnimsPC", Records(pc));
	}

	static Animation[] Records(Transform parent)
	{
		return Enumerable.Range(0, 10).Select(i =>
		{
			Animation a = Make("RecordPart" + i, parent, typeof(Animation)).GetComponent<Animation>();
			a.AddClip(Clip("Record"), "Record");
			return a;
		}).ToArray();
	}

	/// <summary>Beatbuddy's stroke: a push along the stroke that fades out in half a second, and a drag that slows him.</summary>
	static void Stroke(PlayerInteractions player)
	{
		player.GetComponentInChildren<HSMBBStateStroke>()
			.Set("_inputForceMultiplier", new AnimationCurve(new Keyframe(0f, 20f), new Keyframe(0.5f, 0f)))
			.Set("_dragForce", new AnimationCurve(new Keyframe(0f, 3f), new Keyframe(0.5f, 0f)));
	}

	// ---- The Beatmobile section, left of the start ----

	public const float TransferX = -4f;
	public const float TransferBackX = -26f;
	public const float TargetX = -20f;
	public static readonly Vector3 BeatmobileStart = new Vector3(-30f, 0f, 0f);
	public static readonly Vector3 BeatbuddyReturn = new Vector3(-10f, 0f, 0f);

	/// <summary>The tracks the part's transfer stations play (the part's scene refers to the level's assets).</summary>
	static AudioTrack ThemeTrack, SnareTrack, TransferTrack;

	/// <summary>
	/// The Beatmobile's gun (its heat follows the snare track's notes; each note shot fires a bullet
	/// from the emitter beside it), the heat display on the Beatmobile's panel, and the transfer
	/// track, known to the sequencer.
	/// </summary>
	static void BeatmobileGun(PlayerInteractions player, AudioSequencer sequencer, AudioTrack theme, AudioTrack snare)
	{
		ThemeTrack = theme;
		SnareTrack = snare;
		TransferTrack = Track("Mine_Transfer", 4);
		sequencer.Set("_allTracks", ((AudioTrack[])sequencer.Get("_allTracks")).Append(TransferTrack).ToArray());
		Make("InstantiateManager", null, typeof(InstantiateManager));
		GameObject bullet = GameObject.Prefab("BeatmobileBullet");
		bullet.AddComponent<Rigidbody>().useGravity = false;
		bullet.AddComponent<SphereCollider>().isTrigger = true;
		bullet.AddComponent<Projectile>().Set("_speed", 30f).Set("_timeToLive", 0.5f);
		GameObject bm = player.GetComponentInChildren<HSMBeatmobileVehicle>().gameObject;
		GameObject gun = Make("Gun", bm.transform, typeof(BeatmobileGunOverheatProtection), typeof(ProjectileEmitter));
		gun.GetComponent<BeatmobileGunOverheatProtection>().Set("_sound", snare).Set("_noteOnDuration", 0.2f).Set("_maxShootTime", 2f)
			.ObjectsToTrigger = new[] { gun };
		gun.GetComponent<ProjectileEmitter>().Set("_projectile", bullet.GetComponent<Projectile>()).Set("_direction", new Vector2(1f, 0f))
			.Set("_onlyHitLayers", (LayerMask)LayerMask.GetMask("Enemies", "Wall")).Set("_singleHit", true).Set("_impactDamage", 1f);
		Transform panel = ((UIPanel)player.Get("_beatmobilePanel")).transform;
		Make("GunHeat", panel, typeof(UISlider), typeof(BeatmobileGunOverheatDisplay));
	}

	/// <summary>
	/// A transfer station that turns Beatbuddy into the Beatmobile (a bar of countdown, then the swap
	/// under a fade), a station ahead of it that turns the Beatmobile back, and a rock beyond to shoot.
	/// </summary>
	static void BeatmobileSection(Transform part)
	{
		Transfer("ToBeatmobile", part, TransferX, PlayerState.Beatmobile, BeatmobileStart, SnareTrack);
		Transfer("ToBeatbuddy", part, TransferBackX, PlayerState.Beatbuddy, BeatbuddyReturn, ThemeTrack);
		GameObject rock = Make("Rock", part, typeof(BoxCollider), typeof(Shootable));
		rock.layer = LayerMask.NameToLayer("Enemies");
		rock.transform.position = new Vector3(TargetX, 0f, 0f);
		GameObject crumble = Make("Crumble", rock.transform, typeof(GameObjectActivator));
		crumble.GetComponent<GameObjectActivator>().Set("_objects", new[] { rock }).Set("_state", ToggleType.Toggle);
		rock.GetComponent<Shootable>().Set("_health", 3f).Set("_onLostAllHealth", crumble);
	}

	static void Transfer(string name, Transform part, float x, PlayerState to, Vector3 arrival, AudioTrack music)
	{
		GameObject go = Box(name, part, new Vector3(x, 0f, 0f), typeof(PlayerStateTransfer));
		Transform at = Make("Arrival", go.transform).transform;
		at.position = arrival;
		PlayerStateTransfer transfer = go.GetComponent<PlayerStateTransfer>().Set("_changeToPlayerState", to).Set("_position", at)
			.Set("_audioTrackToPlayDuringTransfer", TransferTrack);
		transfer.AudioTracksToStartAfterTransferWithVolume.Add(new PlayerStateTransfer.AudioTrackHolder { AudioTrack = music });
	}

	// ---- Collectables, health, records ----

	/// <summary>The health pickup that the part's health drop spawns (a prefab of the level).</summary>
	static HealthCollectable HealthPickup;

	/// <summary>The health drop's odds, the healthbar (five segments) on Beatbuddy's panel, the health pickup prefab (an asset, made once).</summary>
	static void Progress(GameObject managers)
	{
		managers.AddComponent<HealthProbabilityManager>();
		Transform bar = Make("Healthbar", GameObject.Find("BeatbuddyPanel").transform, typeof(Healthbar)).transform;
		bar.GetComponent<Healthbar>().Set("_sliders", Enumerable.Range(0, 5).Select(i =>
		{
			GameObject slider = Make("Segment" + i, bar, typeof(UISlider));
			Make("Highlight", slider.transform, typeof(UISprite));
			return slider.GetComponent<UISlider>();
		}).ToArray());
		if (HealthPickup != null)
		{
			return;
		}
		GameObject pickup = GameObject.Prefab("HealthPickup");
		pickup.AddComponent<SphereCollider>().radius = 0.5f;
		pickup.AddComponent<Rigidbody>().useGravity = false;
		pickup.GetComponent<Rigidbody>().drag = 4f;
		pickup.layer = LayerMask.NameToLayer("Collectable");
		HealthPickup = pickup.AddComponent<HealthCollectable>();
	}

	/// <summary>
	/// The part's progress objects: the beatpoint destroys itself when collected (saved, so it stays gone) and counts
	/// a stat; spikes and a health drop beside the path (at -z); the level end unlocks the level's achievement.
	/// </summary>
	static void ProgressPart(Transform root)
	{
		GameObject beatpoint = root.Find("Beatpoint").gameObject;
		beatpoint.AddComponent<DestroyableSave>().SaveLoadID = 7;
		beatpoint.AddComponent<Destroy>().Set("_object", beatpoint);
		beatpoint.AddComponent<IncrementStat>().Set("_stat", Stats.BeatCount).Set("_amount", 1f);
		beatpoint.GetComponent<BeatpointCollectable>().Set("_onCollect", beatpoint);
		GameObject spikes = Zone("Spikes", root, new Vector3(CheckpointX / 2f, 0f, -HazardZ), typeof(BeatBuddyHurt));
		spikes.GetComponent<BeatBuddyHurt>().Set("_damage", 10);
		GameObject drop = Zone("HealthDrop", root, new Vector3(CheckpointX / 2f, 0f, -HazardZ - 3f), typeof(HealthDrop), typeof(Destroy));
		drop.GetComponent<HealthDrop>().Set("_collectablePrefab", HealthPickup);
		drop.GetComponent<Destroy>().Set("_object", drop);
		foreach (GameObject zone in new[] { spikes, drop })
		{
			zone.GetComponent<BoxCollider>().size = new Vector3(CheckpointX, 4f, 1f);
		}
		GameObject achievement = Make("Achievement", root.Find("LevelEnd"), typeof(UnlockAchievement));
		achievement.GetComponent<UnlockAchievement>().Set("_achievement", Achievement.Level_1);
		root.Find("LevelEnd").GetComponent<LevelComplete>().Set("_onTransferFinished", achievement);
	}
}
