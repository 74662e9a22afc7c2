/*
 * Counts how long the hurt state has been active, for a transition to compare with a time limit,
 * and clears the manager's received-damage flag on entry so the damage transition no longer reads
 * true.
 */
using UnityEngine;

public class SoldierStateHurt : SoldierStateBase 
{
	private float _stateExecutionTime;
	public float StateExecutionTime { get { return _stateExecutionTime; }}

	protected override void Awake()
	{
		base.Awake();
		Manager.AddState(this);
	}

	protected override void Enter()
	{
		base.Enter();
		_stateExecutionTime = 0f;
		Manager.RecievedDamage = false;
	}

	protected override void Execute()
	{
		base.Execute();
		_stateExecutionTime = StateExecutionTime + Time.deltaTime;
	}
}
