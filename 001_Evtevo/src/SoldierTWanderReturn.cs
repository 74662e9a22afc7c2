/*
 * Fires whenever the manager flags an external return.
 */
using UnityEngine;

public class SoldierTWanderReturn : SoldierTransitionsBase 
{
	public override bool IsTriggered()
	{	
		return Manager.ExternalReturnTriggered;
	}
}
