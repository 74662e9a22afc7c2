using UnityEngine;

public abstract class HSMBMTransitionBase : HSMTransition
{
    protected HSMBMTransitionBase(){}

    /// <summary>
    /// Positive when moving up the hierarchy, e.g. level 3 to 1 gives 2.
    /// </summary>
    public override int GetLevel(HSMState currentState)
    {          
        // We get this transition value from how many we jump from one state to another
        // For example we are inside falling state (level 3) and we want to go to idle state (level 1)
        // 3 - 1 = 2
        return currentState.Level - GetTargetState().Level;
    }

    /// <summary>
    /// Does nothing on purpose, so no base transition side effects run.
    /// </summary>
    public override void ExecuteTransitionAction()
    {
       
    }
}
