/*
 * Self-typed generic base for attack animation states, giving each subclass its own static
 * instance and a crossfade time set through the crossfade interface. When a leaf state is entered,
 * it reports itself to the player polling station and raises the state-change flag.
 */
using UnityEngine;

public class HSMBBAnimationStateAttackBase<T> : HSMState, IHSMBBAnimationStateCrossfade where T : HSMBBAnimationStateAttackBase<T>
{
    private float _crossFadeTime;

    #region Singleton
    /// <summary>
    /// Static per closed generic type, so each subclass T has its own slot; the first instance to
    /// Awake keeps it, and later instances only log.
    /// </summary>
    private static HSMBBAnimationStateAttackBase<T> _instance;

    public static T Instance
    {
        get
        {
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

        // Reports only when IsLeafState is true, so the polling station records just the leaf
        // animation state.
        if (IsLeafState())
        {
            Singleton<PlayerPollingStation>.Instance.ChangeAnimationState(this);
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.StateChangeObserved, true, this);
           
        }
    }

    #region Interface
    public float CrossfadeTime { get { return _crossFadeTime; } }

    public void SetCrossfadeTime(float crossfadeTime, MonoBehaviour callingScript)
    {
        _crossFadeTime = crossfadeTime;
    }
    #endregion
}
