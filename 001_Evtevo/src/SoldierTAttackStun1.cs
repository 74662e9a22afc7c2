/*
 * Fires once the attack state on the same GameObject reports Finished.
 */
using UnityEngine;

public class SoldierTAttackStun1 : SoldierTransitionsBase 
{
	private SoldierStateAttack _stateAttack;

	public override void Start()
	{
		base.Start();
		_stateAttack = GetComponent<SoldierStateAttack>();
	}

	public override bool IsTriggered()
	{	
		return _stateAttack.Finished;
	}
}
