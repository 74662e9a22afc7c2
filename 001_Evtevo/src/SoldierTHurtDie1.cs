/*
 * Fires once life points drop to zero or below.
 */
using UnityEngine;

public class SoldierTHurtDie1 : SoldierTransitionsBase 
{
	public override bool IsTriggered()
	{	
		return Manager.LifePoints <= 0;
	}
}
