/// <summary>
/// Enters the freeze state while the polled freeze flag is true, then waits for freeze-to-idle.
/// </summary>
public class HSMBMTMovementToFreeze : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateFreeze>.Instance;
	}
}
