/*
 * Fires when the player is within the manager's attack distance and the player's polled state is
 * not the dash-attack state.
 */
using UnityEngine;

public class SoldierTFindAttack1 : SoldierTransitionsBase 
{
	public override void Start()
	{
		base.Start();
	}

	public override bool IsTriggered()
	{	
		return Vector3.Distance(Manager.transform.position, PlayerInteractions.Instance.Player.transform.position) < Manager.AttackDistance 
			&& Singleton<PlayerPollingStation>.Instance.CurrentState != HSMBBStateBase<HSMBBStateAttackBatmanDash>.Instance;
	}
}
