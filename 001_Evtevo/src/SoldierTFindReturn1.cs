/*
 * Fires when the player is farther away than the forget distance, unless an external attack has
 * been triggered.
 */
using UnityEngine;

public class SoldierTFindReturn1 : SoldierTransitionsBase 
{
	public override void Start()
	{
		base.Start();
	}
	
	public override bool IsTriggered()
	{	
		return Vector3.Distance(Manager.transform.position, PlayerInteractions.Instance.Player.transform.position) > Manager.ForgetPlayerDistance && !Manager.ExternalAttackTriggered;
	}
}
