/*
 * Generic base for player gameplay states, each subclass keeping one static instance reachable
 * through Instance. On entering a leaf state it reports itself to the PlayerPollingStation as the
 * current state and fires its start trigger. On leaving a leaf it fires its stop trigger, and
 * every execute applies vehicle drag.
 */
using UnityEngine;

public class HSMBBStateBase<T> : HSMState where T : HSMBBStateBase<T>
{
    /// <summary>
    /// Static per closed generic type, so each subclass T has its own slot. The first Awake claims
    /// it; later duplicates are only logged and never replace it.
    /// </summary>
    private static HSMBBStateBase<T> _instance;

    [SerializeField]
    private GameObject _onStateStart;

    [SerializeField]
    private GameObject _onStateStop;

    public static T Instance
    {
        get
        {
            return _instance as T;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (_instance != null)
        {
            Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
            Debug.Log("Other instance: " + _instance, _instance);
        }
        else
        {
            _instance = this;
        }
    }

    protected override void Enter()
    {
        base.Enter();
        if (this.IsLeafState())
        {
            Singleton<PlayerPollingStation>.Instance.ChangeState(this);
            TriggerUtility.Trigger(_onStateStart, this, null, null, false);
        }
    }

    protected override void Execute()
    {
        base.Execute();
        BB_Vehicle.Instance.ApplyDragForce();
    }

    protected override void Exit()
    {
        base.Exit();
        if (this.IsLeafState())
        {
            TriggerUtility.Trigger(_onStateStop, this, null, null, false);
        }
    }

    /// <summary>
    /// Stores the vector only when its squared length exceeds 0.1, a length of about 0.316, and
    /// reports whether it did. Example: (0.3, 0, 0) has 0.09 and is ignored.
    /// </summary>
    protected bool UpdateLastDirectionVector(Vector3 currentVector)
    {
        if (currentVector.sqrMagnitude > 0.1f)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.LastUsedDirectionVector, currentVector, this);
            return true;
        }

        return false;
    }
}
