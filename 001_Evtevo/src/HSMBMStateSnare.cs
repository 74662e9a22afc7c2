/*
 * Drives a timed dash. Each frame it takes the direction input, scales it by a force curve sampled
 * at the time since entry, and passes it together with a curve-driven drag magnitude to the zero
 * state's movement update. The dash ends once twice the force curve's last key time has elapsed,
 * or as soon as a collision is seen. The first collision launches the vehicle along the polled
 * bounce normal and adds a drag curve through the force manager.
 */
using UnityEngine;

public class HSMBMStateSnare : HSMBMStateBase<HSMBMStateSnare>
{
	[SerializeField]
	private BeatmobileMovmentData _movementData;

	[SerializeField]
	private AnimationCurve _bounceBackDrag = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0f));

	[SerializeField]
	private float _bounceBackVelocity;

	private float _timeSnare;

	private float _snareMoveTime;

	private float _stateExecutionTime;

	private bool _collision;

	/// <summary>
	/// Polled by the snare-to-beat transition to leave this state.
	/// </summary>
	public bool Finished => _stateExecutionTime >= _snareMoveTime || _collision;

	public override void Start()
	{
		base.Start();
		// A drag curve with no keys is replaced by a single key at (0, 0), so drag evaluates to
		// zero.
		if (_movementData.DragForceMagnitude.length == 0)
		{
			_movementData.DragForceMagnitude = new AnimationCurve(new Keyframe(0f, 0f));
		}
		// Requires the force curve to have at least one key. Example: a last key at 0.4 s gives a
		// dash of 0.8 s.
		_snareMoveTime = _movementData.InputForceMultiplier.keys[_movementData.InputForceMultiplier.keys.Length - 1].time * 2f;
	}

	protected override void Enter()
	{
		// Sets the start object's orientation from the direction input read at the moment of
		// entry.
		TriggerUtility.SetObjectOrientation(_onStateStart, Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this));
		base.Enter();
		_stateExecutionTime = 0f;
		_collision = false;
	}

	protected override void Execute()
	{
		base.Execute();
		_stateExecutionTime += Time.deltaTime;
		_timeSnare = _stateExecutionTime;
		HSMBMStateBase<HSMBMStateZero>.Instance.UpdateMovement(Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this) * _movementData.InputForceMultiplier.Evaluate(_timeSnare), _movementData.DragForceMagnitude.Evaluate(_timeSnare));
		HSMBeatmobileVehicle.Instance.SetOrientation(InputDeviceManager.GetViewDependentDirection(Vector3.right));
		// The _collision guard applies the bounce only once per entry; it also ends the state
		// through Finished.
		if (!_collision && Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsCollisionDetected, this))
		{
			Vector3 bounceBackNormal = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.BounceBackNormal, this);
			HSMBeatmobileVehicle.Instance.SetInputJumpVelocity(bounceBackNormal.normalized, _bounceBackVelocity);
			Singleton<ForceManager>.Instance.AddDragForce(base.gameObject, _bounceBackDrag);
			_collision = true;
		}
	}
}
