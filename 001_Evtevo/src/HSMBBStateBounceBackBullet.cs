/*
 * A bounce-back state that, on entry and on each Execute tick, turns the vehicle toward
 * Vector3.forward at a delta of 500 and then applies external force, while timing how long the
 * state has run.
 */
using UnityEngine;

public class HSMBBStateBounceBackBullet : HSMBBStateBase<HSMBBStateBounceBackBullet> {
	private float _stateExecutionTime;

	public float StateExecutionTime { get { return _stateExecutionTime; } }

	protected override void Enter() {
		base.Enter();

		// Restarted on every entry, so StateExecutionTime only measures the current stay in this
		// state.
		_stateExecutionTime = 0f;

		BB_Vehicle.Instance.AdjustOrientation(Vector3.forward, 500f);
	}

	protected override void Execute() {
		base.Execute();

		_stateExecutionTime += Time.deltaTime;

		BB_Vehicle.Instance.AdjustOrientation(Vector3.forward, 500f);
		BB_Vehicle.Instance.ApplyExternalForce();
	}
}
