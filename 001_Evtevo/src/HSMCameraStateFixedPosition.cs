/*
 * Holds the camera on a rectangle read from the polling station. Enter centres CameraMovement on
 * the rectangle, computes the height that fits it and records the starting horizontal distance to
 * the target. Each frame, the position max speed either blends toward a polled override by state
 * time or falls toward 0 as the remaining distance shrinks. The height speed blends toward an
 * override or toward this state's value, and a changed rectangle retargets both position and
 * height.
 */
using UnityEngine;

public class HSMCameraStateFixedPosition : HSMCameraStateBase<HSMCameraStateFixedPosition>
{
	private bool _stateFinished;

	private float _startDistance;

	private Rect _visibeRect;

	public bool StateFinished => _stateFinished;

	protected override void Enter()
	{
		_stateFinished = false;
		_visibeRect = Singleton<CameraPollingStation>.Instance.FixedPositionRect;
		Singleton<CameraMovement>.Instance.SetFixedPosition(_visibeRect.center.THToVector3());
		TargetHeight = CalcTargetHeight(_visibeRect);
		_startDistance = Vector2.Distance(base.transform.position.THToVector2(), Singleton<CameraMovement>.Instance.TargetPosition.THToVector2());
		_startMaxSpeedPosition = 20f;
		DoCalculationsAndApply();
		// base.Enter runs last. It pushes the TargetHeight computed above to CameraMovement, then
		// replaces both start speeds with CameraMovement's current speeds, so the 20 set above
		// affects only the first DoCalculationsAndApply call.
		base.Enter();
	}

	protected override void Execute()
	{
		// base.Execute is not called, so the base's blending and override clearing do not run
		// here; the timer is advanced directly.
		_stateExecutionTime += Time.deltaTime;
		DoCalculationsAndApply();
	}

	private void DoCalculationsAndApply()
	{
		float overrideMaxSpeedPosition = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesFloat.OverrideFixedPositionMaxSpeedPosition, this);
		// Only a value strictly above zero counts as an override here, unlike the base, which
		// accepts zero.
		if (overrideMaxSpeedPosition > 0f)
		{
			Singleton<CameraMovement>.Instance.MaxSpeed = Mathf.Lerp(_startMaxSpeedPosition, overrideMaxSpeedPosition, _stateExecutionTime);
		}
		else
		{
			// t is the fraction of the start distance already covered. Example: starting 10 away
			// and now 4 away gives t 0.6, so the speed has dropped 60% of the way from its start
			// value toward zero.
			float t = 1f - Vector2.Distance(base.transform.position.THToVector2(), Singleton<CameraMovement>.Instance.TargetPosition.THToVector2()) / _startDistance;
			Singleton<CameraMovement>.Instance.MaxSpeed = Mathf.Lerp(_startMaxSpeedPosition, 0f, t);
		}
		float overrideMaxSpeedHeight = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesFloat.OverrideFixedPositionMaxSpeedHeight, this);
		if (overrideMaxSpeedHeight > 0f)
		{
			Singleton<CameraMovement>.Instance.MaxSpeedHeight = Mathf.Lerp(_startMaxSpeedHeight, overrideMaxSpeedHeight, _stateExecutionTime);
		}
		else if (Mathf.Abs(_maxAccelerationHeight - Singleton<CameraMovement>.Instance.MaxSpeedHeight) > float.Epsilon)
		{
			Singleton<CameraMovement>.Instance.MaxSpeedHeight = Mathf.Lerp(_startMaxSpeedHeight, _maxAccelerationHeight, _stateExecutionTime);
		}
		// The rect is compared on every call, so moving or resizing it mid-state recentres the
		// camera without re-entering the state.
		if (_visibeRect != Singleton<CameraPollingStation>.Instance.FixedPositionRect)
		{
			_visibeRect = Singleton<CameraPollingStation>.Instance.FixedPositionRect;
			Singleton<CameraMovement>.Instance.SetFixedPosition(_visibeRect.center.THToVector3());
			Singleton<CameraMovement>.Instance.TargetHeight = CalcTargetHeight(_visibeRect);
		}
	}

	protected override void Exit()
	{
		Singleton<CameraMovement>.Instance.StopOverrideTarget();
		base.Exit();
	}
}
