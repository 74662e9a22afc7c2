/*
 * A stroke state: a timed burst of movement. On entry it picks a direction, launches the vehicle
 * at _startSpeed, registers a drag curve and can fire an oriented trigger at the start point. Each
 * tick it adds force along the live or last-used direction, scaled by a curve over time in the
 * state, and counts presses of the action button. CanSwitch and IsForceFinished let callers check
 * the elapsed time against the lock-out and the end of the force curve.
 */
using UnityEngine;

public class HSMBBStateStroke : HSMBBStateBase<HSMBBStateStroke> {
	public int TimesButtonPressed { get; private set; }
	public bool WasStrokeButtonPressedAgain { get; private set; }

	[SerializeField] private AnimationCurve _inputForceMultiplier;
	[SerializeField] private AnimationCurve _dragForce;
	[SerializeField] private GameObject _onStartOrientated;
	[SerializeField] private float _maxDegreesDelta = 100f;
	[SerializeField] private float _startSpeed = 50f;
	[SerializeField] private float _noSwitchingTime = 0.37f;

	private float _stateExecutionTime;

	protected override void Enter() {
		base.Enter();

		_stateExecutionTime = 0f;

		Vector3 input = PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);

		// With almost no input, the direction comes from the animation facing when coming from
		// Idle, and from the stored last direction otherwise.
		if(input.sqrMagnitude < 0.01f) {
			if(PlayerPollingStation.Instance.LastState == HSMBBStateIdle.Instance) {
				input = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this) ? Vector3.right : -Vector3.right;
			} else {
				input = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.LastUsedDirectionVector, this);
			}
		}

		BB_Vehicle.Instance.SetOrientation(input);
		UpdateLastDirectionVector(input);
		// Uses the normalized direction, so the start speed does not depend on how far the stick
		// is pushed.
		BB_Vehicle.Instance.SetInputJumpVelocity(input.normalized, _startSpeed);

		// Adds _dragForce through ForceManager on each entry. This class never removes it.
		ForceManager.Instance.AddDragForce(gameObject, _dragForce);

		// Cleared on entry so the counters cover only the current stroke.
		TimesButtonPressed = 0;
		WasStrokeButtonPressedAgain = false;

		if(_onStartOrientated != null) {
			_onStartOrientated.transform.position = BB_Vehicle.Instance.rigidbody.position;
			TriggerUtility.SetObjectOrientation(_onStartOrientated, input);
			TriggerUtility.Trigger(_onStartOrientated, this);
		}
	}

	protected override void Execute() {
		base.Execute();

		_stateExecutionTime += Time.deltaTime;

		// Counts each tick on which the input reports the action button as pressed and usable.
		if (PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate, this)) {
			TimesButtonPressed++;
		}

		Vector3 bbForce;

		Vector3 input = PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);

		// Input needs a squared length above 0.2 to steer. Otherwise force continues along the
		// last direction and the orientation snaps to it instead of turning gradually.
		if (input.sqrMagnitude > 0.2f) {
			bbForce = input * _inputForceMultiplier.Evaluate(_stateExecutionTime);

			BB_Vehicle.Instance.AdjustOrientation(input, _maxDegreesDelta);

			UpdateLastDirectionVector(input);
		} else {
			Vector3 lastVector = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.LastUsedDirectionVector, this);

			bbForce = lastVector * _inputForceMultiplier.Evaluate(_stateExecutionTime);

			BB_Vehicle.Instance.SetOrientation(lastVector);
		}

		BB_Vehicle.Instance.AddInputForce(bbForce);
		BB_Vehicle.Instance.ApplyExternalForce();
	}

	/// <summary>
	/// Returns true only after more than _noSwitchingTime seconds in the state, for example after
	/// 0.37 s with the default value.
	/// </summary>
	public bool CanSwitch() {
		return _stateExecutionTime > _noSwitchingTime;
	}

	/// <summary>
	/// Compares against the time of the last key of the force curve. If that key is at 0.5, this
	/// returns true once the state has run for more than 0.5 s. A curve with no keys would give an
	/// index of -1.
	/// </summary>
	public bool IsForceFinished() {
		return _stateExecutionTime > _inputForceMultiplier[_inputForceMultiplier.length - 1].time;
	}
}
