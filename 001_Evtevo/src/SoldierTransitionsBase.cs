/*
 * Base for soldier state-machine transitions. It holds the target state and finds the nearest
 * SoldierManager above it in Start. On its own it never fires, since IsTriggered returns false.
 */
using UnityEngine;

public class SoldierTransitionsBase : HSMTransition
{
    [SerializeField]
    private SoldierStateBase _targetState;

    private SoldierManager _manager;

    protected SoldierManager Manager
    {
        get
        {
            return _manager;
        }
    }

    public SoldierStateBase TargetState
    {
        get
        {
            return _targetState;
        }
        set
        {
            _targetState = value;
        }
    }

    public virtual void Start()
    {
        GetSoldierManager(transform.parent);
    }

    public override int GetLevel(HSMState currentState)
    {
        // Level difference between the current and target state, e.g. current at level 3 and
        // target at level 1 gives 2.
        return currentState.Level - _targetState.Level;
    }

    public override bool IsTriggered()
    {
        return false;
    }

    public override HSMState GetTargetState()
    {
        return _targetState;
    }

    public override void ExecuteTransitionAction()
    {

    }

    /// <summary>
    /// Walks parent links until a SoldierManager is found; Manager stays null until Start has run.
    /// </summary>
    private void GetSoldierManager(Transform parent)
    {
        SoldierManager manager = parent.GetComponent<SoldierManager>();
        if (manager != null)
        {
            _manager = manager;
        }
        else
        {
            GetSoldierManager(parent.parent);
        }
    }
}
