/*
 * Shared base for the vehicle's state-machine states, giving each concrete state type its own
 * static instance and common enter, execute and exit work. Leaf states fire their start and stop
 * trigger objects unless a load is running, and report themselves to the PlayerPollingStation on
 * entry. Every state's Execute applies the vehicle's external and drag forces each tick.
 */
using UnityEngine;

public class HSMBMStateBase<T> : HSMState where T : HSMBMStateBase<T>
{
    /// <summary>
    /// Static per closed generic type, so each T holds a separate instance.
    /// </summary>
    static HSMBMStateBase<T> _instance = null;

    [SerializeField]
    protected GameObject _onStateStart;
    [SerializeField]
    protected GameObject _onStateStop;
    
    public static new T Instance
    {
        get { return _instance as T; }
    }
    
    protected override void Awake()
    {
        base.Awake();

        if (_instance != null)
        {
            Debug.Log (string.Format ("Multiple instances of script {0}!", GetType ()), gameObject);
            Debug.Log ("Other instance: " + _instance , _instance);
            return;
        }

        _instance = this;
    }

    protected override void Enter()
    {
        base.Enter();

        if(IsLeafState())
        {
            if(LoadingManager.Instance == null || !LoadingManager.Instance.IsLoading)
            {
                TriggerUtility.Trigger(_onStateStart,this,null);
            }
            Singleton<PlayerPollingStation>.Instance.ChangeState(this);
        }
    }
    protected override void Execute()
    {
        base.Execute();

		HSMBeatmobileVehicle.Instance.ApplyExternalForce();

		HSMBeatmobileVehicle.Instance.ApplyDragForce();
    }

    protected override void Exit()
    {
        base.Exit();
        if(IsLeafState())
        {
            if(LoadingManager.Instance == null || !LoadingManager.Instance.IsLoading)
            {
                TriggerUtility.Trigger(_onStateStop,this,null);
            }
        }
    }
}
