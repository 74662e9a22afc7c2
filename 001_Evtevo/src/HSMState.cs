/*
 * Runs one node of a hierarchical state machine laid out along the Transform hierarchy. Each state
 * registers with the HSMState on its parent object in Awake; in Start a state records that parent,
 * or, as the root, numbers the tree's depths from -1. On each update a state first checks its own
 * transitions, then descends into its active child, so a triggered transition on an outer state
 * wins over inner ones. The result travels back up with a level count telling which ancestor
 * performs the exit and enter calls. Leaf states with no transition run Execute.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class HSMState : MonoBehaviour
{
    [SerializeField]
    private HSMState _initialState;

    /// <summary>
    /// Sorted by descending Priority in RegisterTransition, so the update loop picks the
    /// highest-priority triggered one.
    /// </summary>
    protected List<HSMTransition> _transitions = new List<HSMTransition>();
    private List<HSMState> _childStates = new List<HSMState>();

    private HSMState _currentState;
    private bool _entered;

    private int _level;
    private HSMState _parentState;

    public int Level
    {
        get { return _level; }
        protected set { _level = value; }
    }

    public HSMState ParentState
    {
        get { return _parentState; }
        protected set { _parentState = value; }
    }

    public bool Entered { get { return _entered; } }

    /// <summary>
    /// Gives this state depth, its children depth + 1 and so on; the root passes -1, so its
    /// children are level 0.
    /// </summary>
    public void SetLevel(int depth)
    {
        Level = depth;

        if (_childStates != null)
        {
            // ReSharper disable once PossibleNullReferenceException
            foreach (HSMState hsmState in _childStates)
            {
                hsmState.SetLevel(depth + 1);
            }
        }
    }

    public bool IsLeafState()
    {
            return _initialState == null;
        }

    public void EnterLowerStates()
    {
        if (_currentState != null)
        {
            _currentState.Enter();
            _currentState.EnterLowerStates();
        }
    }

    /// <summary>
    /// Exits the deepest active state first and this state's child last, the reverse of
    /// EnterLowerStates.
    /// </summary>
    public void ExitLowerStates()
    {
        if (_currentState != null)
        {
            _currentState.ExitLowerStates();
            _currentState.Exit();
        }
    }

    /// <summary>
    /// Makes state the active child, first climbing level steps through ParentState so each
    /// ancestor selects the branch leading here; only the topmost call exits the old branch. A
    /// child that is unchanged and still Entered is not entered again.
    /// </summary>
    public void UpdateStateMachineDown(HSMState state, int level, bool needEnter = true)
    {
        if (level > 0)
        {
            ParentState.UpdateStateMachineDown(this, level - 1, needEnter);
        }
        else
        {
            ExitLowerStates();
        }

        needEnter = !(_currentState == state && _currentState.Entered);

        _currentState = state;

        if (needEnter)
        {
            _currentState.Enter();
        }
        }

    public HSMState[] GetStates()
    {
        if (_currentState != null)
        {
            List<HSMState> stateList = new List<HSMState>();
            stateList.Add(this);
            stateList.AddRange(_currentState.GetStates());
            return stateList.ToArray();
        }
        return new HSMState[] {this};
        }

    public List<HSMTransition> GetTransitions()
    {
        return _transitions;
    }

    private void AddChildState(HSMState child)
    {
        if (!_childStates.Contains(child))
        {
            _childStates.Add(child);
            }
        }

    protected virtual void Awake()
    {
        if (transform.parent != null)
        {
            HSMState parent = transform.parent.GetComponent<HSMState>();

            if (parent != null)
            {
                parent.AddChildState(this);
            }
        }
        }

    public virtual HSMResult UpdateStateMachine()
        {
        HSMResult hsmResult = new HSMResult();
        hsmResult.transition = null;
        hsmResult.level = 0;

        HSMTransition hsmTransition = null;
        if (_transitions != null)
        {
            for (int i = 0; i < _transitions.Count; i++)
            {
                HSMTransition t = _transitions[i];
                if (t.enabled && t.IsTriggered())
            {
                    hsmTransition = t;
                break;
                }
            }
        }

        // A transition on this state is returned at once without updating children; an ancestor
        // carries out the switch.
        if (hsmTransition != null)
        {
            hsmResult.transition = hsmTransition;
            hsmResult.level = hsmTransition.GetLevel(this);
            return hsmResult;
        }

        if (_initialState != null)
        {
            if (_currentState == null)
            {
                _currentState = _initialState;
                _currentState.Enter();
            }

            hsmResult = _currentState.UpdateStateMachine();
        }

        // Level 0 means this state performs the switch; positive means the switch belongs higher
        // up, so children are exited and the count is decremented before returning; negative means
        // the target's parent is driven with -level steps.
        if (hsmResult.transition != null)
        {
            if (hsmResult.level == 0)
            {
                HSMState remoteState = hsmResult.transition.GetTargetState();

                hsmResult.transition.ExecuteTransitionAction();

                // If the target is not a direct child, its parent rebuilds the path, climbing
                // target Level minus this Level steps; otherwise the old branch is exited and the
                // target entered here.
                if (this != remoteState.ParentState)
                {
                    remoteState.ParentState.UpdateStateMachineDown(remoteState,
                                                                  remoteState.Level - Level,
                                                                  true);
                }
                else
                {
                    ExitLowerStates();
                    remoteState.Enter();
                    _currentState = remoteState;
                }

                // Enters any active chain below the target, then clears the transition so
                // ancestors receive no pending switch.
                remoteState.EnterLowerStates();
                hsmResult.transition = null;
            }
            else if (hsmResult.level > 0)
            {
                ExitLowerStates();
                hsmResult.level--;
            }
            else
            {
                HSMState remoteState = hsmResult.transition.GetTargetState();

                HSMState tempState = remoteState.ParentState;

                hsmResult.transition.ExecuteTransitionAction();

                tempState.UpdateStateMachineDown(remoteState, -hsmResult.level, true);

                remoteState.EnterLowerStates();

                hsmResult.transition = null;
            }
        }
        else if (IsLeafState())
        {
            Execute();
        }

        return hsmResult;
    }

    public void ResetToInitialState(HSMState initialState = null, bool enterState = true)
    {
        if (initialState == null)
        {
            _currentState = _initialState;
        }
        else
        {
            _currentState = initialState;
        }

        if (enterState)
        {
            _currentState.Enter();
        }
    }

    /// <summary>
    /// Levels are set only from the root, relying on every child having already registered in
    /// Awake.
    /// </summary>
    public virtual void Start()
    {
        HSMState parent = null;

        if (transform.parent != null)
        {
            parent = transform.parent.GetComponent<HSMState>();
        }


        if (parent != null)
        {
            ParentState = parent;
        }
        else
        {
            SetLevel(-1);
        }
    }

    protected virtual void Enter()
    {
        _entered = true;
    }

    protected virtual void Execute()
    {
    }

    protected virtual void Exit()
    {
        _entered = false;
    }

    /// <summary>
    /// OrderByDescending is stable, so transitions of equal priority keep their registration order.
    /// </summary>
    public void RegisterTransition(HSMTransition hsmTransition)
    {
        _transitions.Add(hsmTransition);
        _transitions = _transitions.OrderByDescending(t => t.Priority).ToList();
    }

    public virtual void OnDisable()
    {
        _currentState = null;
    }
}
