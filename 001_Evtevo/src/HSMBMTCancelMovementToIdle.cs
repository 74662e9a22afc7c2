/// <summary>
/// Static one-shot flag: setting Cancel makes the next check fire toward idle and resets the flag.
/// </summary>
public class HSMBMTCancelMovementToIdle : HSMBMTransitionBase
{
	public static bool Cancel;

	public override bool IsTriggered()
	{
		bool cancel = Cancel;
		Cancel = false;
		return cancel;
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateIdle>.Instance;
	}
}
