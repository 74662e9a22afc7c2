/*
 * Returns to idle once the hurt flag is false, which the hurt state clears after its stun time.
 */
using UnityEngine;

public class HSMBMTHurtIdle : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Hurt, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateIdle>.Instance;
	}
}
