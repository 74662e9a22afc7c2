/// <summary>
/// Level is the current state's level minus the target's; transitions take no action.
/// </summary>
public abstract class HSMTCBase : HSMTransition
{
	public override int GetLevel(HSMState currentState)
	{
		return currentState.Level - GetTargetState().Level;
	}

	public override void ExecuteTransitionAction()
	{
	}
}
