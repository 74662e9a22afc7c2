/*
 * Same condition as the die-to-idle transition: moves to idle once the polled dead flag is false.
 */
using UnityEngine;

public class HSMBMTDieIdle : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateIdle>.Instance;
	}
}
