/*
 * The idle state. It turns the vehicle toward Vector3.forward, or against its velocity when inside
 * a push stream, and applies external force each tick. The turn rate depends on the previous
 * state. On touch devices, Exit launches a jump scaled by the distance between the touch and the
 * player.
 */
using UnityEngine;

public class HSMBBStateIdle : HSMBBStateBase<HSMBBStateIdle> {
	[SerializeField] private float _maxDegreesDelta = 100f;
	/// <summary>
	/// A faster turn rate, used only right after the BounceBack or Rotate states.
	/// </summary>
	[InspectorComment("Bounce Back, Rotate", 0.8f, 0.8f, 0.8f)][SerializeField] private float _alternativeDegreesDelta = 500f;

	private float _currentDegreesDelta;

	public override void Start() {
		base.Start();
		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.MaxDegreesDeltaIdle, _maxDegreesDelta, this);

		BB_Vehicle.Instance.OverrideCurrentOrientationInstantly(Vector3.forward);
	}

	protected override void Enter() {
		base.Enter();

		// Reset on every entry so the faster rate applies to only one stay.
		_currentDegreesDelta = _maxDegreesDelta;

		// After death the orientation is snapped instantly. After BounceBack or Rotate it turns at
		// the alternative rate. Otherwise it uses the normal rate.
		if(PlayerPollingStation.Instance.LastState == HSMBBStateDie.Instance) {
			BB_Vehicle.Instance.OverrideCurrentOrientationInstantly(Vector3.forward);
		} else if(PlayerPollingStation.Instance.LastState == HSMBBStateBounceBack.Instance	|| PlayerPollingStation.Instance.LastState == HSMBBStateRotate.Instance) {
			_currentDegreesDelta = _alternativeDegreesDelta;
			BB_Vehicle.Instance.AdjustOrientation(Vector3.forward, _currentDegreesDelta);
		} else {
			BB_Vehicle.Instance.AdjustOrientation(Vector3.forward, _currentDegreesDelta);
		}

		BB_Vehicle.Instance.ApplyExternalForce();

		// Runs after the turn above, so the near-90-degree check uses the orientation read after
		// that adjustment.
		float currentOrientation = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		if(Mathf.Abs(Mathf.DeltaAngle(currentOrientation, 90)) < 7.5f) {
			BB_Vehicle.Instance.SetOrientation(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this) ? new Vector2(0.1f, -1f).normalized : new Vector2(-0.1f, -1f).normalized);
		}
	}

	protected override void Execute() {
		base.Execute();

		// In a push stream the vehicle faces against its velocity, turning at the current rate.
		if (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInPushStream, this)) {
			Vector3 velocity = BB_Vehicle.Instance.GetVelocity();
			BB_Vehicle.Instance.AdjustOrientation(-velocity, _currentDegreesDelta);
		} else {
			BB_Vehicle.Instance.AdjustOrientation(Vector3.forward, _currentDegreesDelta);
		}

		BB_Vehicle.Instance.ApplyExternalForce();
	}

	protected override void Exit() {
		if (InputDeviceManager.IsTouch) {
			// Jump force grows linearly with the touch distance and is capped at 8. A distance of
			// 100 gives 4, and 300 would give 12, which is capped to 8.
			float force = Mathf.Min((TouchInputManager.Instance.TouchPlayerDistance / 200f) * 8f, 8f);

			PlayerInteractions.Instance.SetExternalJumpVelocity(
				PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this),
				force
			);
		}

		// The jump velocity is set before base.Exit runs.
		base.Exit();
	}
}
