/*
 * Stun state that stops the vehicle from moving between Enter and Exit and counts the time it has
 * been active, which a transition compares with a set duration to leave.
 */
using UnityEngine;

public class SoldierStateStun : SoldierStateBase 
{
	private float _stateExecutionTime;
	public float StateExecutionTime { get { return _stateExecutionTime; }}
    [SerializeField, InspectorComment("Enter: Vehicle cant Move \nExit: Vehicle can Move", hideField: true)]
    private bool _commentVariable;

	protected override void Awake()
	{
		base.Awake();
		Manager.AddState(this);
	}

	protected override void Enter()
	{
		base.Enter();
		_stateExecutionTime = 0f;
		Manager.Vehicle.CanMove = false;
	}

	protected override void Execute()
	{
		base.Execute();
		// Adds frame time to the count that Enter reset to zero.
		_stateExecutionTime = StateExecutionTime + Time.deltaTime;
	}

	protected override void Exit()
	{
		base.Exit();
		Manager.Vehicle.CanMove = true;
	}
}
