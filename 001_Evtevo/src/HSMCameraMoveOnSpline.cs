// The game's own camera spline action (missing from the first commit), written from MonsterSaveLoad and the camera's follow-spline state.
using Evtevo.TriggerSystem;
using UnityEngine;

/// <summary>
/// Sends the camera along a spline: leaves fixed-position mode and hands the spline, its speed
/// curve and the area to keep in view to the camera's follow-spline state, at once.
/// </summary>
public class HSMCameraMoveOnSpline : Action
{
	[SerializeField]
	private BezierCurve _spline;

	[SerializeField]
	private AnimationCurve _speedCurve;

	/// <summary>
	/// Only its size counts: the camera height is chosen so that this much is in view.
	/// </summary>
	[SerializeField]
	private Rect _visibleRect = new Rect(0, 0, 20, 20);

	public override void Trigger()
	{
		CameraPollingStation pollingStation = Singleton<CameraPollingStation>.Instance;
		pollingStation.Values.Set(CameraValuesBool.IsFixedPosition, false, this);
		// A height override would hide the height the follow-spline state sets from the rect.
		Singleton<CameraMovement>.Instance.OverrideTargetHeight(-1f);
		pollingStation.SplineToFollow = _spline;
		pollingStation.FollowSplineSpeedCurve = _speedCurve;
		pollingStation.MoveOnSplineSizeRect = _visibleRect;
		pollingStation.Values.Set(CameraValuesBool.IsFollowingSpline, true, this);
	}
}
