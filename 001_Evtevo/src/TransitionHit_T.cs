/*
 * Transition that fires on every check while T is held and leads back to state A. From A it is not
 * checked, so holding T does not bounce between the states.
 */
using UnityEngine;

[System.Serializable]
public class TransitionHit_T : ITranstition
{
    public ICondition Conditions { get; private set; }

    public bool IsTriggered()
    {
        if (Input.GetKey(KeyCode.T))
            return true;
        else
            return false;
    }

    public IStateT GetTargetState()
    {
        return TransitionStateMachine.Instance.StateA;
    }

    public void Action()
    {
        Debug.Log("Action Transition Hit T (Start specific Animation eventually)");
    }
}
