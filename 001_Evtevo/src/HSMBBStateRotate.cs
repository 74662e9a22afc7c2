/*
 * A rotate state that drives a DragRotatable while the use button is held. Each tick it estimates
 * where input force would move the vehicle, turns the object toward that point and places the
 * vehicle back at the grab position. It faces the vehicle perpendicular to the object–vehicle
 * vector on the side matching the rotation direction, and keeps the RotateRotatableObject and
 * clockwise flags up to date.
 */
using UnityEngine;

public class HSMBBStateRotate : HSMBBStateBase<HSMBBStateRotate> {
	[SerializeField] private float _maxDegreesDelta = 100f;

	private DragRotatable _rotatable;
	private Vector3 _toBeatbuddy;
	private Vector3 _lastToBeatbuddy;

	protected override void Enter() {
		base.Enter();


		// The rotatable is cached for this stay, and Execute uses this cached reference.
		_rotatable = PlayerPollingStation.Instance.Rotatable;
		BB_Vehicle.Instance.TeleportInstant(_rotatable.GetGrabPosition());

		if (PlayerPollingStation.Instance.Rotatable) {
			Vector3 diff = PlayerPollingStation.Instance.Rotatable.transform.position - PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
			// The dot product with Vector3.right is just diff.x. A value of zero or more means the
			// object lies to the right of the player, which selects a -90 offset and clockwise.
			float orientation = Vector3.Dot(diff, Vector3.right);

			if (orientation >= 0) {
				BB_Vehicle.Instance.SetOrientationAddAngle(diff, -90f);
				PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RotateRotatableObjectClockwise, true, this);
			} else {
				BB_Vehicle.Instance.SetOrientationAddAngle(diff, 90f);
				PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RotateRotatableObjectClockwise, false, this);
			}
		}
	}

	protected override void Execute() {
		base.Execute();

		//release if Use is no longer pressed
		if (!InputDeviceManager.IsUseButtonPressed()) {
			PlayerInteractions.Instance.ReleaseRotateableObject();
		}

		Vector3 input = Vector3.zero;

		// When RespondToInputForces is false, input stays zero. The virtual position then equals
		// the current position and no rotation is requested.
		if (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RespondToInputForces, this)) {
			input = PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);
		}

		UpdateLastDirectionVector(input);

		// Uses a fixed turn rate of 900. The inspector field _maxDegreesDelta is not read in this
		// method.
		BB_Vehicle.Instance.AdjustOrientation(input, 900);

		// The input is scaled by the object's ForceStrength and turned into a predicted position.
		// The vector from the object's centre to that point becomes the new rotation target.
		Vector3 virtualPositionBeatbudy = CalculateNewVirtualPosition(input * _rotatable.ForceStrength);
		_toBeatbuddy = virtualPositionBeatbudy - _rotatable.transform.position;

		_rotatable.SetRotation(_toBeatbuddy);

		CheckRotate();

		// After the object turns, the vehicle is placed at the new grab point, so it stays
		// attached instead of moving freely.
		BB_Vehicle.Instance.TeleportInstant(_rotatable.GetGrabPosition());

		if (PlayerPollingStation.Instance.Rotatable) {
			int direction = PlayerPollingStation.Instance.Rotatable.DirectionOfRotation();

			// When DirectionOfRotation returns zero, neither branch runs, so the orientation and
			// the clockwise flag keep their previous values.
			if (direction > 0) {
				BB_Vehicle.Instance.SetOrientationAddAngle(-_toBeatbuddy, -90f);
				PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RotateRotatableObjectClockwise, true, this);
			} else if (direction < 0) {
				BB_Vehicle.Instance.SetOrientationAddAngle(-_toBeatbuddy, 90f);
				PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RotateRotatableObjectClockwise, false, this);
			}
		}
	}

	/// <summary>
	/// Integrates force over one frame: a = F/m, Δv = a·dt, Δx = Δv·0.02. For force (10,0,0), mass
	/// 2 and dt 0.02, that gives a = 5, Δv = 0.1 and Δx = 0.002.
	/// </summary>
	private static Vector3 CalculateNewVirtualPosition(Vector3 force) {
		Vector3 acceleration = force / BB_Vehicle.Instance.rigidbody.mass;
		Vector3 deltaSpeed = acceleration * Time.deltaTime;
		Vector3 deltaPosition = deltaSpeed * 0.02f;

		return BB_Vehicle.Instance.transform.position + deltaPosition;
	}

	/// <summary>
	/// Sets RotateRotatableObject when the target vector changed since the last tick and clears it
	/// when the vector stays exactly equal. Vector3 == compares with a small tolerance, so tiny
	/// changes count as equal.
	/// </summary>
	private void CheckRotate() {
		if (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObject, this)) {
			if (_toBeatbuddy == _lastToBeatbuddy) {
				PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RotateRotatableObject, false, this);
			}
		} else {
			if (_toBeatbuddy != _lastToBeatbuddy) {
				PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RotateRotatableObject, true, this);
			}
		}

		// Stored after the comparison, so the next tick compares against this tick's vector.
		_lastToBeatbuddy = _toBeatbuddy;
	}
}
