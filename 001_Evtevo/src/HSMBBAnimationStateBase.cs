/*
 * Self-typed generic base for the character's animation states. Each subclass type keeps one
 * static instance, exposed as T, and a crossfade time set through the crossfade interface.
 * Entering a leaf state tells the player polling station which animation state is active and sets
 * the state-change-observed flag.
 */
using UnityEngine;

public class HSMBBAnimationStateBase<T> : HSMState, IHSMBBAnimationStateCrossfade where T : HSMBBAnimationStateBase<T>
{
    #region Singleton
    /// <summary>
    /// One slot per closed generic type; the first instance to Awake keeps it, and duplicates only
    /// log.
    /// </summary>
    private static HSMBBAnimationStateBase<T> _instance;

    public static T Instance
    {
        get
        {
            // Returns null until an instance of T has run Awake.
            return _instance as T;
        }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        if (_instance != null)
        {
            Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
        }
        else
        {
            _instance = this;    
        }
    }

    protected override void Enter()
    {
        base.Enter();

        // Only leaf states report to the polling station.
        if (IsLeafState())
        {
            Singleton<PlayerPollingStation>.Instance.ChangeAnimationState(this);
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.StateChangeObserved, true, this);
        }
    }

    protected override void Execute()
    {
        base.Execute();
    }

    protected override void Exit()
    {
        base.Exit();
    }

    #region Interface
    private float _crossFadeTime;
    public float CrossfadeTime { get { return _crossFadeTime; } }

    public void SetCrossfadeTime(float crossfadeTime, MonoBehaviour callingScript)
    {
        _crossFadeTime = crossfadeTime;
    }
    #endregion
}
