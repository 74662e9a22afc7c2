/// <summary>
/// Leaves the snare state for beat once the snare's Finished property reports a timeout or a
/// collision.
/// </summary>
public class HSMBMTSnareToBeat : HSMBMTransitionBase
{
	public override bool IsTriggered()
	{
		return HSMBMStateBase<HSMBMStateSnare>.Instance.Finished;
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateBeat>.Instance;
	}
}
