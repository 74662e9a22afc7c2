/*
 * Moves the camera along a spline supplied by the polling station, in two phases. Enter points
 * CameraMovement at the spline's start point. Once the camera is horizontally within
 * _arriveAtSplineStartDistance of that target, Execute creates a kinematic target object and
 * enables the SplineMover to carry it. From then on, each frame the camera follows that object
 * plus a polled centre adjustment, with its height fitted to a polled rectangle. When the spline
 * ends, the callback clears the polling station's spline and following flag; Exit undoes the mover
 * setup and destroys the target. SpecialDirectEnter starts the second phase at once and makes the
 * next Enter skip its setup.
 */
using MiveRix;
using UnityEngine;

public class HSMCameraStateFollowSpline : HSMCameraStateBase<HSMCameraStateFollowSpline>
{
	[SerializeField]
	private SplineMover _splineMover;

	[SerializeField]
	private float _arriveAtSplineStartDistance = 1f;

	/// <summary>
	/// Created anew in CreateTargetStuff for each run and destroyed in Exit.
	/// </summary>
	private GameObject _splineTarget;

	/// <summary>
	/// Set by SpecialDirectEnter so the following Enter neither repeats the setup nor subscribes
	/// OnSplineEnd a second time.
	/// </summary>
	private bool _skipEnter;

	private Vector3 _currentTargetPosition;

	private Camera _main;

	public SplineMover SplineMover => _splineMover;

	public Vector3 CurrentTargetPosition => _currentTargetPosition;

	/// <summary>
	/// In the editor, marks the moving target with a small green sphere while selected.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		if (_splineTarget != null)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(_splineTarget.transform.position, 0.2f);
		}
	}

	public override void Start()
	{
		base.Start();
		_main = Camera.main;
	}

	protected override void Enter()
	{
		base.Enter();
		if (!_skipEnter)
		{
			SplineMover.SplineToMoveAlong = Singleton<CameraPollingStation>.Instance.SplineToFollow;
			SplineMover.SpeedCurve = Singleton<CameraPollingStation>.Instance.FollowSplineSpeedCurve;
			SplineMover.OnSplineEnd += SplineMoverOnOnSplineEnd;
			// Requires at least one curve segment; the point at parameter 0 of the first segment
			// is the spline's start.
			_currentTargetPosition = SplineMover.SplineToMoveAlong.CurveSegments[0].GetInterpolatedPoint(0f);
			Singleton<CameraMovement>.Instance.OverrideTarget(_currentTargetPosition);
		}
		// Cleared on every Enter, so only the one entry right after SpecialDirectEnter is skipped.
		_skipEnter = false;
	}

	private void SplineMoverOnOnSplineEnd()
	{
		Singleton<CameraPollingStation>.Instance.SplineToFollow = null;
		Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFollowingSpline, false, this);
		// Unsubscribing here and again in Exit does no harm, because removing a handler that is
		// not attached does nothing.
		SplineMover.OnSplineEnd -= SplineMoverOnOnSplineEnd;
	}

	protected override void Execute()
	{
		Vector3 targetPosition = Singleton<CameraMovement>.Instance.TargetPosition;
		// Copying the camera's own y makes the following distance check purely horizontal.
		targetPosition.y = _main.transform.position.y;
		// Phase one waits for the camera to reach the start. CreateTargetStuff enables the mover,
		// which also keeps this branch from running again.
		if (!SplineMover.enabled && Vector3.Distance(targetPosition, Camera.main.transform.position) < _arriveAtSplineStartDistance)
		{
			CreateTargetStuff();
		}
		else if (SplineMover.enabled)
		{
			_currentTargetPosition = _splineTarget.transform.position;
			Vector3 centerAdjustment = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesVector3.AdjustFollowSplineCenter, this);
			Singleton<CameraMovement>.Instance.OverrideTarget(_currentTargetPosition + centerAdjustment);
			Singleton<CameraMovement>.Instance.TargetHeight = CalcTargetHeight(Singleton<CameraPollingStation>.Instance.MoveOnSplineSizeRect);
		}
		// The base still runs afterwards, so its speed blending and override clearing apply while
		// following the spline.
		base.Execute();
	}

	protected override void Exit()
	{
		Singleton<CameraMovement>.Instance.StopOverrideTarget();
		SplineMover.OnSplineEnd -= SplineMoverOnOnSplineEnd;
		// Disabling and resetting the mover, then clearing its spline and object, leaves it clean
		// for the next entry.
		SplineMover.enabled = false;
		SplineMover.ResetToStart();
		SplineMover.SplineToMoveAlong = null;
		SplineMover.ObjectToMove = null;
		Object.Destroy(_splineTarget);
		base.Exit();
	}

	private void CreateTargetStuff()
	{
		// The override to the spline start is dropped before the mover takes over; Execute applies
		// a new override from the moving target from the next frame on.
		Singleton<CameraMovement>.Instance.StopOverrideTarget();
		_splineTarget = new GameObject("SplineTarget");
		_splineTarget.transform.position = SplineMover.SplineToMoveAlong.CurveSegments[0].GetInterpolatedPoint(0f);
		// Kinematic and gravity-free, so only the mover positions the target.
		Rigidbody rigidbody = _splineTarget.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		SplineMover.ObjectToMove = _splineTarget.transform;
		SplineMover.enabled = true;
	}

	public void SpecialDirectEnter()
	{
		_skipEnter = true;
		SplineMover.SplineToMoveAlong = Singleton<CameraPollingStation>.Instance.SplineToFollow;
		SplineMover.SpeedCurve = Singleton<CameraPollingStation>.Instance.FollowSplineSpeedCurve;
		SplineMover.OnSplineEnd += SplineMoverOnOnSplineEnd;
		Singleton<CameraMovement>.Instance.OverrideTarget(SplineMover.SplineToMoveAlong.CurveSegments[0].GetInterpolatedPoint(0f));
		CreateTargetStuff();
	}

	/// <summary>
	/// In the editor, draws a flat wire box the size of the polled rectangle, centred on the
	/// adjusted target: the same area used for the height fit.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (_splineMover != null && _splineMover.enabled)
		{
			Vector3 centerAdjustment = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesVector3.AdjustFollowSplineCenter, this);
			Vector3 adjustedTarget = _currentTargetPosition + centerAdjustment;
			Rect moveOnSplineSizeRect = Singleton<CameraPollingStation>.Instance.MoveOnSplineSizeRect;
			Gizmos.DrawWireCube(new Rect(adjustedTarget.x - moveOnSplineSizeRect.width / 2f, adjustedTarget.z - moveOnSplineSizeRect.height / 2f, moveOnSplineSizeRect.width, moveOnSplineSizeRect.height).center.THToVector3(), new Vector3(moveOnSplineSizeRect.width, 0f, moveOnSplineSizeRect.height));
		}
	}
}
