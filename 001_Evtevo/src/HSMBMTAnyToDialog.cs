/*
 * Fires while the player is flagged as in a dialog and is not possessed, moving to the dialog
 * state.
 */
using UnityEngine;

public class HSMBMTAnyToDialog : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, this) && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Possessed, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateDialog>.Instance;
	}
}
