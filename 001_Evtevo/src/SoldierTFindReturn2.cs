/*
 * Fires whenever the manager flags an external return.
 */
using UnityEngine;

public class SoldierTFindReturn2 : SoldierTransitionsBase 
{
	public override bool IsTriggered()
	{	
		return Manager.ExternalReturnTriggered;
	}
}
