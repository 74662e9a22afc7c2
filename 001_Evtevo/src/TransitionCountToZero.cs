/*
 * Transition that fires once state A's countdown reaches zero or below, and then leads to state B.
 * Both states are reached through the TransitionStateMachine singleton.
 */
using UnityEngine;


[System.Serializable]
public class TransitionCountToZero :ITranstition
{
    public ICondition Conditions { get; private set; }

    public bool IsTriggered()
    {
        // Reads state A through the singleton, so it needs Start to have set Instance.
        if (TransitionStateMachine.Instance.StateA.TempTime <= 0.0f)
            return true;
        else
            return false;
    }

    public IStateT GetTargetState()
    {
        return TransitionStateMachine.Instance.StateB;
    }

    public void Action()
    {
        Debug.Log("Action Transition Count To Zero (Start specific Animation eventually)");
    }
}
