/*
 * Returns to idle once the polled freeze flag is cleared; this is the counterpart of the
 * movement-to-freeze transition.
 */
using UnityEngine;

public class HSMBMTFreezeToIdle : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateIdle>.Instance;
	}
}
