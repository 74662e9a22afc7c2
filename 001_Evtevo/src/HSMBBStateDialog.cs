/*
 * A dialog state. It fixes the turn rate, may tilt the vehicle away from straight up, and
 * optionally glides the player to a position supplied through the polled DialogPlayerPosition
 * value. Exit clears that value and resets the idle animation beat.
 */
using UnityEngine;

public class HSMBBStateDialog : HSMBBStateBase<HSMBBStateDialog> {
	private bool _moveToOverriddenPosition;
	private Vector3 _overridePlayerPosition;

	[SerializeField] private float _maxDegreesDelta = 100f;

	protected override void Enter() {
		if (InputDeviceManager.IsTouch) {
			TouchInputManager.Instance.CancelTapMovement();
		}

		// Written before base.Enter, so the shared MaxDegreesDeltaIdle value already holds this
		// state's rate when the base entry logic runs.
		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.MaxDegreesDeltaIdle, _maxDegreesDelta, this);
		
		base.Enter();

		_overridePlayerPosition = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.DialogPlayerPosition, this);
		// Vector3.zero acts as "no target position", which is why Exit writes zero back.
		_moveToOverriddenPosition = _overridePlayerPosition != Vector3.zero;

		float currentOrientation = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		// If the orientation is within 7.5 degrees of 90, the vehicle is given a slightly tilted
		// (±0.1, -1) direction. The sign of the x part follows AnimationAlignmentRight.
		if(Mathf.Abs(Mathf.DeltaAngle(currentOrientation, 90)) < 7.5f) {
			BB_Vehicle.Instance.SetOrientation(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this) ? new Vector2(0.1f, -1f).normalized : new Vector2(-0.1f, -1f).normalized);
		}
	}

	protected override void Execute() {
		base.Execute();


		BB_Vehicle.Instance.AdjustOrientation(Vector3.forward, _maxDegreesDelta);

		if (_moveToOverriddenPosition) {
			// Moves at 5 units per second and never overshoots, because MoveTowards clamps the
			// step to the remaining distance.
			PlayerInteractions.Instance.Player.transform.position = Vector3.MoveTowards(PlayerInteractions.Instance.Player.transform.position,
				_overridePlayerPosition,
				5f * Time.deltaTime);

			// Once within 0.1 units, the glide stops and the player stays where it is, without
			// snapping onto the exact target.
			if (Vector3.Distance(_overridePlayerPosition, PlayerInteractions.Instance.Player.transform.position) <= 0.1f) {
				_moveToOverriddenPosition = false;
			}
		}
	}

	protected override void Exit() {
		base.Exit();

		// Resets the beat counter of the idle animation state so it starts over after the dialog
		// ends.
		HSMBBAnimationStateIdleDefault.Instance.CurrentBeat = 0;

		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.DialogPlayerPosition, Vector3.zero, this);
	}

}
