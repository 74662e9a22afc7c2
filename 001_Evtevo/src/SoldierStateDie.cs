/*
 * Entering this state at once calls the manager's Destroy.
 */
using UnityEngine;

public class SoldierStateDie : SoldierStateBase 
{
	protected override void Awake()
	{
		base.Awake();
		Manager.AddState(this);
	}

	protected override void Enter()
	{
		base.Enter();
		Manager.Destroy();
	}
}
