/*
 * Builds the player's animation rig with gameplay states that are present but disabled, so each
 * test drives the polling station by hand and reads the Animation component. Every clip from Anim
 * loops and moves localPosition.x from 0 to 1 over a second. The state machine under Zero starts
 * in Idle, and its transitions pick Swim or Hurt from the gameplay state the station reports.
 */
using UnityEngine;
using Xunit;
using static SceneKit;

public class PlayerAnimationTests : GameTest
{
	/// <summary>
	/// Scene sets this field and the tests read it to check which clips play and their weights and
	/// speeds.
	/// </summary>
	Animation _animation;

	static PlayableAnimation Anim(Animation animation, string name, float speed = 1f)
	{
		AnimationClip clip = new AnimationClip { name = name, wrapMode = WrapMode.Loop };
		clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		animation.AddClip(clip, name);
		return new PlayableAnimation { AnimationClip = clip, Speed = speed };
	}

	/// <summary>
	/// The player's animation rig: the polling station and the gameplay states it reports (both not running: the
	/// test sets what gameplay would), the animation
	/// vehicle and controller, and the animation state machine Idle, Swim and Hurt under its root.
	/// </summary>
	void Scene(float hurtCrossfade = 0.1f)
	{
		EngineHost.Build(() =>
		{
			MusicTests.Sequencer();
			foreach (System.Type gameplay in new[] { typeof(PlayerPollingStation), typeof(HSMBBStateIdle), typeof(HSMBBStateSwim), typeof(HSMBBStateHurt) })
			{
				((Behaviour)Make(gameplay.Name, null, gameplay).GetComponent(gameplay)).enabled = false;
			}
			GameObject vehicle = Make("BBAnimationVehicle", null, typeof(BBAnimationVehicle));
			vehicle.GetComponent<BBAnimationVehicle>().enabled = false;
			GameObject model = Make("Model", vehicle.transform, typeof(Animation));
			_animation = model.GetComponent<Animation>();
			Transform shoulderLeft = Make("ShoulderLeft", model.transform).transform;
			Make("Arm", shoulderLeft);
			vehicle.GetComponent<BBAnimationVehicle>().Set("_model", model.transform).Set("_pivotBodyPart", shoulderLeft)
				.Set("_animationPlane", Make("Plane").transform).Set("_spriteCam", Make("SpriteCam", null, typeof(Camera)).GetComponent<Camera>());
			Make("Controller", null, typeof(BBAnimationController)).GetComponent<BBAnimationController>().Set("_animation", _animation)
				.Set("_carryAnimationIdle", Anim(_animation, "CarryIdle")).Set("_carryAnimationMovement", Anim(_animation, "CarryMove"))
				.Set("_shoulderLeft", shoulderLeft).Set("_shoulderRight", Make("ShoulderRight", model.transform).transform);
			GameObject zero = Make("Zero", null, typeof(HSMBBAnimationStateZero));
			GameObject idle = Make("Idle", zero.transform, typeof(HSMBBAnimationStateIdle), typeof(TBBAnimToSwim), typeof(TBBAnimToHurt));
			// Idle is the state Zero enters first, so right after Scene the station's animation
			// state is Idle.
			zero.GetComponent<HSMBBAnimationStateZero>().Set("_initialState", idle.GetComponent<HSMState>());
			GameObject swim = Make("Swim", zero.transform, typeof(HSMBBAnimationStateSwim), typeof(TBBAnimToIdle), typeof(TBBAnimToHurt));
			swim.GetComponent<HSMBBAnimationStateSwim>().Set("_animationValues", Anim(_animation, "Swim"));
			// Only the Swim-to-Hurt crossfade can be set, and the first test uses 0.5 s so the
			// fade can be seen while it runs.
			swim.GetComponent<TBBAnimToHurt>().Set("_crossfadeTime", hurtCrossfade);
			Make("Hurt", zero.transform, typeof(HSMBBAnimationStateHurt), typeof(TBBAnimToIdle))
				.GetComponent<HSMBBAnimationStateHurt>().Set("_animationValues", Anim(_animation, "Hurt", 2f));
		});
		// One step lets the state machine enter its initial state before any test reads it.
		EngineHost.Step();
	}

	[Fact]
	public void TheAnimationStateFollowsThePlayersStateAndPlaysItsClip()
	{
		Scene(0.5f);
		PlayerPollingStation station = PlayerPollingStation.Instance;
		Assert.Same(HSMBBAnimationStateIdle.Instance, station.AnimationState);
		// Idle was given no clip, so nothing plays until Swim.
		Assert.False(_animation.isPlaying);
		station.ChangeState(HSMBBStateSwim.Instance);
		EngineHost.Step();
		Assert.Same(HSMBBAnimationStateSwim.Instance, station.AnimationState);
		Assert.True(_animation.IsPlaying("Swim"));
		station.ChangeState(HSMBBStateHurt.Instance);
		station.PlayerValues.Set(PlayerValuesPollingTypeVector3.Position, new Vector3(3f, 0f, 4f), station);
		EngineHost.RunSeconds(0.2f);
		Assert.True(_animation.IsPlaying("Hurt"));
		Assert.Equal(2f, _animation["Hurt"].speed);
		// The transition's 0.5 s crossfade: swim still fades out.
		Assert.True(_animation.IsPlaying("Swim"));
		// The position set on the player values is copied to the vehicle within the same frames.
		Assert.Equal(new Vector3(3f, 0f, 4f), BBAnimationVehicle.Instance.transform.position);
		EngineHost.RunSeconds(0.4f);
		Assert.False(_animation.IsPlaying("Swim"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CarryingAPickupBlendsTheCarryPoseOfIdleOrMovement()
	{
		Scene();
		PlayerPollingStation station = PlayerPollingStation.Instance;
		station.ChangeState(HSMBBStateIdle.Instance);
		station.PlayerValues.Set(PlayerValuesPollingTypeBool.CarryingPickup, true, station);
		EngineHost.RunSeconds(0.2f);
		// Carrying while Idle gives the idle carry pose full weight after 0.2 s, double the
		// default 0.1 s crossfade.
		Assert.Equal(1f, _animation["CarryIdle"].weight);
		station.ChangeState(HSMBBStateSwim.Instance);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(1f, _animation["CarryMove"].weight);
		Assert.Equal(0f, _animation["CarryIdle"].weight);
		station.PlayerValues.Set(PlayerValuesPollingTypeBool.CarryingPickup, false, station);
		EngineHost.RunSeconds(0.2f);
		// When carrying stops, the movement carry pose falls back to zero weight.
		Assert.Equal(0f, _animation["CarryMove"].weight);
		Assert.Empty(EngineHost.Exceptions);
	}
}
