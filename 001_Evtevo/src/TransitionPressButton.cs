/*
 * Hierarchical state machine transition that fires while the named input button is held, leading
 * to a fixed target state.
 */
using UnityEngine;

public class TransitionPressButton : HSMTransition {
    [SerializeField]
    private HSMState _targetState;
    [SerializeField]
    private string _buttonName;
    public override int GetLevel(HSMState currentState) {
        // Returns the level difference, for example a current level of 3 and a target level of 1
        // gives 2.
        return currentState.Level - this._targetState.Level;
    }

    public override bool IsTriggered() {
        return Input.GetButton(this._buttonName);
    }

    public override HSMState GetTargetState() {
        return this._targetState;
    }

    public override void ExecuteTransitionAction(){}
}
