using System;
using MiveRix;
using UnityEngine;
using Xunit;

public class CameraSplineTests : GameTest
{
	[Fact]
	public void TheCameraRootStateDrivesItsChildToFollowThePlayer()
	{
		GameObject cam = null, child = null;
		EngineHost.Build(() =>
		{
			BubbleTests.Player(new Vector3(4f, 0f, 3f));
			cam = MakeCamera();
			child = SceneKit.Make("BeatBuddy", cam.transform, typeof(HSBCameraStateBeatBuddy));
			child.GetComponent<HSBCameraStateBeatBuddy>().Set("_targetHeight", 20f).Set("_maxAccelerationPosition", 8f).Set("_maxAccelerationHeight", 5f);
			cam.GetComponent<HSMState>().Set("_initialState", child.GetComponent<HSMState>());
		});
		EngineHost.RunSeconds(10f);
		Assert.Same(child.GetComponent<HSMState>(), CameraPollingStation.Instance.GetState());
		Assert.Equal(8f, CameraMovement.Instance.MaxSpeed);
		// It sinks to the state's height and closes in on the player below.
		Assert.Equal(20f, cam.transform.position.y);
		Assert.True(Vector2.Distance(new Vector2(4f, 3f), new Vector2(cam.transform.position.x, cam.transform.position.z)) < 0.2f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMultiSplineMoverHopsToEachCurvesEndOnTheBeatAndFiresItsEndTrigger()
	{
		GameObject mover = null, endA = null, endB = null, splineEnd = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("AudioSequencer", null, typeof(AudioSequencer));
			AudioTrack track = ScriptableObject.CreateInstance<AudioTrack>().Set("_loopDuration", 4);
			splineEnd = TriggerSystemTests.Off("SplineEnd");
			endA = TriggerSystemTests.Off("EndA");
			endB = TriggerSystemTests.Off("EndB");
			var holders = new[]
			{
				new MultiSplineMover.MultiSplineHolder { Curve = Curve(new Vector3(0f, 0f, 0f), new Vector3(5f, 0f, 0f), new Vector3(10f, 0f, 0f)), OnEndReached = TriggerSystemTests.Activator(ToggleType.OneEnable, endA), TotalJumps = 2 },
				new MultiSplineMover.MultiSplineHolder { Curve = Curve(new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 5f), new Vector3(10f, 0f, 10f)), OnEndReached = TriggerSystemTests.Activator(ToggleType.OneEnable, endB), TotalJumps = 2 },
			};
			mover = SceneKit.Make("Mover", null, typeof(Rigidbody), typeof(SplineMover), typeof(MultiSplineMover));
			mover.rigidbody.isKinematic = true;
			SplineMover spline = mover.GetComponent<SplineMover>().Set("_objectToMove", mover.transform);
			spline.OnEndReachedBehaviour = SplineMover.OnEndReachedBehaviourType.Deactivate;
			spline.Set("_onEndReached", TriggerSystemTests.Activator(ToggleType.OneEnable, splineEnd)).enabled = false;
			mover.GetComponent<MultiSplineMover>().Set("_splineMover", spline).Set("_multiSplines", holders).Set("_track", track).Set("_jumpAnim", AnimationCurve.Linear(0f, 0f, 1f, 1f)).Set("_saveLoadId", 1);
		});
		EngineHost.Step();

		// After the music's warm-up, one jump per beat (120 bpm): two jumps cover a curve, the third beat ends it.
		mover.Trigger(null);
		EngineHost.RunSeconds(3.4f);
		Assert.False(endA.activeSelf);
		EngineHost.RunSeconds(0.3f);
		Assert.True(endA.activeSelf);
		Assert.True(splineEnd.activeSelf);
		Assert.True(mover.transform.position.x > 9.5f);
		Assert.False(endB.activeSelf);
		mover.Trigger(null);
		EngineHost.RunSeconds(1.6f);
		Assert.True(endB.activeSelf);
		Assert.True(mover.transform.position.z > 9.5f);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A mover on a kinematic body along two segments from 0 to 10 on x, at 4 units a second, doing nothing at the end.</summary>
	static SplineMover Mover()
	{
		GameObject mover = SceneKit.Make("Mover", null, typeof(Rigidbody), typeof(SplineMover));
		mover.rigidbody.isKinematic = true;
		SplineMover spline = mover.GetComponent<SplineMover>().Set("_objectToMove", mover.transform);
		spline.SplineToMoveAlong = Curve(new Vector3(0f, 0f, 0f), new Vector3(5f, 0f, 0f), new Vector3(10f, 0f, 0f));
		spline.Speed = 4f;
		spline.OnEndReachedBehaviour = SplineMover.OnEndReachedBehaviourType.DoNothing;
		return spline;
	}

	[Fact]
	public void ASplineMoverMovesAcrossItsSegmentsAndThatDoingNothingAtTheEndStaysThere()
	{
		GameObject mover = null;
		EngineHost.Build(() => mover = Mover().gameObject);
		// 4 units a second: past the middle point after 1.5 s.
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(6f, mover.transform.position.x, 2);
		EngineHost.RunSeconds(2f);
		Assert.True(mover.transform.position.x > 9.5f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASpeedCurveFromRestWithAnAddedSpeedKeepsTheMoverGoingToTheEnd()
	{
		GameObject mover = null;
		EngineHost.Build(() =>
		{
			SplineMover spline = Mover();
			// The curve gives 0 at the start and 8 at the end; the added speed gets the mover off the start.
			spline.SpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 8f);
			spline.AddonSpeed = 2f;
			mover = spline.gameObject;
		});
		EngineHost.RunSeconds(3.5f);
		Assert.True(mover.transform.position.x > 9.5f);
		Assert.Empty(EngineHost.Exceptions);
	}

	static HSMState CameraState => CameraPollingStation.Instance.GetState();

	[Fact]
	public void CameraActionsTakeTheLevelsCameraAlongASplineOrToAFixedPositionAndBackToThePlayer()
	{
		Level.Open();
		Transform cam = Camera.main.transform;
		// The spline and the action are part of a level part, built as its scene is.
		GameObject action = null;
		EngineHost.Build(() =>
		{
			action = SceneKit.Make("MoveOnSpline", null, typeof(HSMCameraMoveOnSpline));
			action.GetComponent<HSMCameraMoveOnSpline>().Set("_spline", Curve(new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(20f, 0f, 0f))).Set("_speedCurve", AnimationCurve.Linear(0f, 5f, 1f, 5f));
		});
		action.Trigger(null);
		EngineHost.RunSeconds(2f);
		Assert.Same(HSMCameraStateFollowSpline.Instance, CameraState);
		Assert.True(cam.position.x > 3f);
		// The height shows the action's 20 by 20 rect at the camera's 60 degree field of view.
		Assert.Equal(17.32f, cam.position.y, 2);

		// 20 units at 5 per second: the spline's end hands the camera back to the player (at the origin).
		EngineHost.RunSeconds(2.5f);
		Assert.Null(CameraPollingStation.Instance.SplineToFollow);
		Assert.Same(HSMCameraStateGoBackToPlayer.Instance, CameraState);
		Assert.True(PlayerTests.RunUntil(() => CameraState == HSBCameraStateBeatBuddy.Instance, 5f));
		Assert.True(new Vector2(cam.position.x, cam.position.z).magnitude < 3f);

		// A fixed position holds the camera over its rect until an action sends it back.
		GameObject fixedPosition = SceneKit.Make("FixedPosition", null, typeof(CameraMoveToFixedPosition), typeof(CameraGoBackToPlayer));
		fixedPosition.transform.position = new Vector3(-10f, 0f, 5f);
		fixedPosition.GetComponent<CameraMoveToFixedPosition>().Trigger();
		EngineHost.RunSeconds(3f);
		Assert.Same(HSMCameraStateFixedPosition.Instance, CameraState);
		// Over the 20 by 20 rect, pulled halfway towards Beatbuddy (at the origin) by the default attraction.
		Assert.Equal(-5f, cam.position.x, 1);
		Assert.Equal(17.32f, cam.position.y, 2);
		fixedPosition.GetComponent<CameraGoBackToPlayer>().Trigger();
		EngineHost.Step();
		Assert.Same(HSMCameraStateGoBackToPlayer.Instance, CameraState);
		Assert.True(PlayerTests.RunUntil(() => CameraState == HSBCameraStateBeatBuddy.Instance, 5f));
		Assert.Empty(EngineHost.Exceptions);
	}

	internal static BezierCurve Curve(params Vector3[] points)
	{
		GameObject curve = SceneKit.Make("Curve", null, typeof(BezierCurve));
		for (int i = 0; i < points.Length; i++)
		{
			SceneKit.Make("P" + i, curve.transform, typeof(BezierTriple)).transform.position = points[i];
		}
		return curve.GetComponent<BezierCurve>();
	}

	/// <summary>The main camera, 30 up, with its mover, polling station and root state (its states go below it).</summary>
	static GameObject MakeCamera()
	{
		GameObject cam = SceneKit.Make("Camera", null, typeof(Camera), typeof(CameraMovement), typeof(CameraPollingStation), typeof(HSMCameraStateZero));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 30f, 0f);
		return cam;
	}
}
