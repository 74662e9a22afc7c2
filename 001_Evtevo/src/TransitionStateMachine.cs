/*
 * Runs a two-state test machine in physics ticks. Start publishes the singleton and enters state
 * A. Each FixedUpdate takes the first triggered transition of the current state. If one fires, it
 * runs the exit, transition and entry actions in that order and switches states. Otherwise it runs
 * the current state's Action.
 */
using UnityEngine;

public class TransitionStateMachine : MonoBehaviour {
    public static TransitionStateMachine Instance {get; private set;}
    [SerializeField]
    private TestStateA _stateA;
    [SerializeField]
    private TestStateB _stateB;

    private IStateT _currentState;

    public TestStateA StateA
    {
        get { return _stateA; }
    }

    public TestStateB StateB
    {
        get { return _stateB; }
    }

	// Use this for initialization
	void Start () {
	    // Transitions read the states through this static, so it must be set before the first
	    // FixedUpdate.
	    Instance = this;
        _currentState = _stateA;
        _currentState.EntryAction();
	}
	
	void FixedUpdate () {
        ITranstition transition = null;
        // Array order decides priority: the first triggered transition wins and later ones are not
        // checked.
        foreach (ITranstition tran in _currentState.GetTransitions())
        {
            if (tran.IsTriggered())
            {
                transition = tran;
                break;
            }
        }
        if (transition != null)
        {
            IStateT targetState = transition.GetTargetState();

            // The order is old state's exit, then the transition's action, then the new state's
            // entry.
            _currentState.ExitAction();
            transition.Action();
            targetState.EntryAction();

            _currentState = targetState;
        }
        else
        {
            // Action is skipped on the tick that switches states.
            _currentState.Action();
        }
	}
}
