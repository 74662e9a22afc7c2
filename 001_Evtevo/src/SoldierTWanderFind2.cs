/*
 * Fires whenever the manager flags an external attack.
 */
using UnityEngine;

public class SoldierTWanderFind2 : SoldierTransitionsBase 
{
	public override bool IsTriggered()
	{	
		return Manager.ExternalAttackTriggered;
	}
}
