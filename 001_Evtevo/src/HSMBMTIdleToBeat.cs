/*
 * Fires when the direction input's squared length exceeds float.Epsilon, moving the state machine
 * into the beat state.
 */
using UnityEngine;

public class HSMBMTIdleToBeat : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > float.Epsilon;
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateBeat>.Instance;
	}
}
