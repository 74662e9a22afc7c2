/*
 * Fires while the manager's received-damage flag is set.
 */
using UnityEngine;

public class SoldierTMovmentHurt1 : SoldierTransitionsBase 
{
	public override bool IsTriggered()
	{	
		return Manager.RecievedDamage;
	}
}
