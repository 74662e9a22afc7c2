/*
 * Fires as soon as the polled in-dialog flag turns false, returning the state machine to the idle
 * state.
 */
using UnityEngine;

public class HSMBMTDialogToIdle : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateIdle>.Instance;
	}
}
