/*
 * Moves to the die state whenever the polled dead flag reads true, whatever else the player values
 * hold.
 */
using UnityEngine;

public class HSMBMTHurtDie : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateDie>.Instance;
	}
}
