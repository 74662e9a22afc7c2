/*
 * Ticks the state machine from FixedUpdate. Its UpdateMovement adds the input force plus a drag
 * equal to the vehicle's negated velocity times the given magnitude.
 */
using UnityEngine;

public class HSMBMStateZero : HSMBMStateBase<HSMBMStateZero>
{
	private HSMBeatmobileVehicle _vehicle;

	public HSMBeatmobileVehicle Vehicle => _vehicle;

	public override void Start()
	{
		base.Start();
		_vehicle = GetComponent<HSMBeatmobileVehicle>();
	}

	private void FixedUpdate()
	{
		UpdateStateMachine();
	}

	public void UpdateMovement(Vector3 inputForce, float dragForceMagnitude)
	{
		// Example: velocity (2,0,0) with magnitude 0.5 gives a drag of (-1,0,0).
		Vector3 dragForce = -HSMBeatmobileVehicle.Instance.GetVelocity() * dragForceMagnitude;
		HSMBeatmobileVehicle.Instance.AddInputForce(inputForce + dragForce);
	}
}
