/*
 * A hurt state. On entry it faces the vehicle up, drops any pickup and stops wall rotation.
 * Delayed callbacks clear Hurt after the stun time and, when configured, end a temporary
 * invulnerability. Execute applies external force, and Exit faces the vehicle up again.
 */
using UnityEngine;

[System.Serializable]
public class HSMBBStateHurt : HSMBBStateBase<HSMBBStateHurt> {
	[SerializeField] private float _invulnerabilityTime;
	[SerializeField] private float _stunTime;

	protected override void Enter() {
		base.Enter();

		BB_Vehicle.Instance.SetOrientation(new Vector2(0f, 1f));
		PlayerInteractions.Instance.DropPickupForced();
		PlayerInteractions.Instance.StopRotatingWall();

		// Clears Hurt after _stunTime seconds. Nothing here cancels this callback if the state is
		// left earlier.
		this.DelayExec(_stunTime, () => {
			PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Hurt, false, this);
		});

		// With a zero or negative _invulnerabilityTime, Invulnerable is neither set nor cleared
		// here.
		if (_invulnerabilityTime > 0f) {
			PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, true, this);

			this.DelayExec(_invulnerabilityTime, () => {
				PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, false, this);
			});
		}
	}

	protected override void Execute() {
		base.Execute();

		BB_Vehicle.Instance.ApplyExternalForce();
	}

	protected override void Exit() {
		base.Exit();

		// reset orientation
		BB_Vehicle.Instance.SetOrientation(new Vector2(0f, 1f));
	}
}
