/*
 * Transition that fires while its serialized Condition evaluates true, always targets one fixed
 * state and has no action. GetLevel is the current level minus the target level.
 */
using UnityEngine;

public class TGenericCondition : HSMTransition
{
    [SerializeField]
    HSMState _targetState = null;
    [SerializeField]
    Condition _condition = null;


    public override int GetLevel(HSMState currentState)
    {
        return currentState.Level - _targetState.Level;
    }

    public override bool IsTriggered()
    {
        // The UnityEngine.Object bool test makes a missing or destroyed Condition count as false.
        return _condition && _condition.Evaluate();
    }

    public override HSMState GetTargetState()
    {
        return _targetState;
    }

    public override void ExecuteTransitionAction()
    {
    }
}
