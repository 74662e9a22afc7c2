/*
 * Fires only while this component is enabled, the soldier is armed and the player is within
 * respond distance.
 */
using UnityEngine;

public class SoldierTWanderFind1 : SoldierTransitionsBase 
{
	public override void Start()
	{
		base.Start();
	}

	public override bool IsTriggered()
	{	
		return enabled && Vector3.Distance(Manager.transform.position, PlayerInteractions.Instance.Player.transform.position) < Manager.RespondToPlayerDistance && Manager.Armed;
	}
}
