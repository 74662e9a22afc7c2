/*
 * Base for every marine state in the HSM. Awake finds the owning MarineManager by walking up the
 * parents. Entering a leaf state records it as the manager's current state and fires the optional
 * start trigger; exiting a leaf fires the optional exit trigger.
 */
using UnityEngine;

public class MarineStateBase : HSMState
{
    [SerializeField]
    private GameObject _oneStateStart;
    [SerializeField]
    private GameObject _onStateExit;

    public MarineManager Manager { get { return _manager; } }

    private MarineManager _manager;

    protected override void Awake()
    {
        base.Awake();

        GetMarineManager(transform.parent);
    }

    protected override void Enter()
    {
        base.Enter();

        // Only leaf states become CurrentState, so RecieveDamage's type checks always see the
        // innermost active state.
        if (IsLeafState())
        {
            Manager.ChangeState(this);
            if (_oneStateStart != null)
            {
                TriggerUtility.Trigger(_oneStateStart, this);
            }
        }
    }

    protected override void Execute()
    {
        base.Execute();
    }

    protected override void Exit()
    {
        base.Exit();

        if (IsLeafState() && _onStateExit != null)
        {
            TriggerUtility.Trigger(_onStateExit, this);
        }
    }

    /// <summary>
    /// Recurses upward from the state's parent. If no ancestor has a manager, the recursion reaches
    /// a null parent and dereferences it.
    /// </summary>
    private void GetMarineManager(Transform parent)
    {
        MarineManager m = parent.GetComponent<MarineManager>();
        if (m != null)
        {
            _manager = m;
            return;
        }

        GetMarineManager(parent.parent);
    }

}
