/*
 * A paddle state. It faces the input direction, or the last used direction when input is near
 * zero. Each tick it pushes the vehicle along its own right axis and applies external force. Exit
 * fires a configured trigger object.
 */
using UnityEngine;

public class HSMBBStatePaddle : HSMBBStateBase<HSMBBStatePaddle> {
	[SerializeField] private GameObject _onStateEnd;
	[SerializeField] private float _inputForceMultiplier;
	[SerializeField] private float _maxDegreesDelta = 100f;

	protected override void Enter() {
		base.Enter();

		Vector3 input = PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);
		// Input with squared length below 0.1 counts as none, so the stored
		// LastUsedDirectionVector is used instead.
		if (input.sqrMagnitude < 0.1f) {
			input = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.LastUsedDirectionVector, this);
		}
		BB_Vehicle.Instance.SetOrientation(input);
	}

	protected override void Execute() {
		base.Execute();

		Vector3 input = PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);

		// The return value of UpdateLastDirectionVector chooses between turning toward the live
		// input and turning toward the stored last direction.
		if (UpdateLastDirectionVector(input)) {
			
			BB_Vehicle.Instance.AdjustOrientation(input, _maxDegreesDelta);
		} else {
			Vector3 lastUsedDir = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.LastUsedDirectionVector, this);
			BB_Vehicle.Instance.AdjustOrientation(lastUsedDir, _maxDegreesDelta);
		}

		// The force follows the vehicle's transform.right, not the input, so thrust depends on
		// where the vehicle is currently pointing.
		BB_Vehicle.Instance.AddInputForce(BB_Vehicle.Instance.transform.right * _inputForceMultiplier);
		BB_Vehicle.Instance.ApplyExternalForce();
	}

	protected override void Exit() {
		base.Exit();

		TriggerUtility.Trigger(_onStateEnd, this);
	}
}
