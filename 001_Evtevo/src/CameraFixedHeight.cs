/*
 * Triggering turns off the camera's fixed-position and spline-following modes, clears its spline
 * and overrides the target height with _targetHeight.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class CameraFixedHeight : Action
{
	#region Inspector

	[SerializeField]
	private float _overrideMaxSpeedHeight;

	[SerializeField]
	private float _targetHeight = 40;

	#endregion

	public override void Trigger()
	{
		Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, false, this);
		Singleton<CameraPollingStation>.Instance.SplineToFollow = null;
		Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFollowingSpline, false, this);

		Singleton<CameraMovement>.Instance.OverrideTargetHeight(_targetHeight);

		// A value of zero or less leaves any existing max-speed height override as it is.
		if (_overrideMaxSpeedHeight > 0)
			Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, _overrideMaxSpeedHeight, this);
	}
}
