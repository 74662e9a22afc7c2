/*
 * Base for soldier states. It finds the owning SoldierManager. When a leaf state is entered or
 * left, it records that state as the manager's current or last one and fires an optional start
 * trigger object.
 */
using UnityEngine;

public class SoldierStateBase : HSMState
{
    [SerializeField]
    private GameObject _oneStateStart;

    private SoldierManager _manager;

    protected SoldierManager Manager
    {
        get
        {
            return _manager;
        }
    }
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // The root's manager is set first, then the upward search from the parent replaces it with
        // the nearest one found.
        _manager = transform.root.GetComponent<SoldierManager>();
        GetSoldierManager(transform.parent);
    }

    protected override void Enter()
    {
        base.Enter();
        // Only leaf states count, so parent states entered on the way do not overwrite
        // CurrentState.
        if (IsLeafState())
        {
            // CurrentState des Managers setzen
            Manager.CurrentState = this;
            TriggerUtility.Trigger(_oneStateStart, this);
        }
    }

    protected override void Execute()
    {
        base.Execute();
    }

    protected override void Exit()
    {
        base.Exit();
        if (IsLeafState())
        {
            Manager.LastState = this;
        }
    }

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
