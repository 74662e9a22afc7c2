/*
 * Fires whenever the manager flags an external return.
 */
using UnityEngine;

public class SoldierWanderReturn : SoldierTransitionsBase 
{
	public override bool IsTriggered()
	{	
		return Manager.ExternalReturnTriggered;
	}
}
