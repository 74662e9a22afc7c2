/*
 * Fires when the player comes within respond distance and no external return is pending, but never
 * while the player's polled state is the die state.
 */
using UnityEngine;

public class SoldierTReturnFind1 : SoldierTransitionsBase 
{
	public override void Start()
	{
		base.Start();
	}

	public override bool IsTriggered()
	{	
		if(Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateBase<HSMBBStateDie>.Instance)
			return false;
		return Vector3.Distance(Manager.transform.position, PlayerInteractions.Instance.Player.transform.position) < Manager.RespondToPlayerDistance && !Manager.ExternalReturnTriggered;
	}
}
