/*
 * Transition that fires once the polled dead flag reads false, sending the state machine back to
 * idle.
 */
using UnityEngine;

public class HSMBMDieToIdle : HSMBMTransitionBase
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
