/*
 * Fires when the direction input's squared length is approximately zero, sending the state machine
 * to idle.
 */
using UnityEngine;

public class HSMBMTAnyToIdle : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return Mathf.Approximately(Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude, 0f);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateIdle>.Instance;
	}
}
