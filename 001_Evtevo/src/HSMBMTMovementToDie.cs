/// <summary>
/// Goes to the die state once polled health is zero or below, regardless of the dead flag.
/// </summary>
public class HSMBMTMovementToDie : HSMBMTransitionBase
{
	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateDie>.Instance;
	}

	public override bool IsTriggered()
	{
		return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this) <= 0f;
	}
}
