/*
 * Goes to the hurt state while the polled hurt flag is set, checking nothing else.
 */
using UnityEngine;

public class HSMBMTMovementHurt : HSMBMTransitionBase
{
	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateHurt>.Instance;
	}

	public override bool IsTriggered()
	{
		return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Hurt, this);
	}
}
