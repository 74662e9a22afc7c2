/*
 * Fires when the player's polled state is the die state.
 */
using UnityEngine;

public class SoldierTFindReturn3 : SoldierTransitionsBase 
{
	public override bool IsTriggered()
	{	
		return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateBase<HSMBBStateDie>.Instance;
	}
}
