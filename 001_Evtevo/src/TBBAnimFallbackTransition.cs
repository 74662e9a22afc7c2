/*
 * Catch-all transition that maps the player's current gameplay state to the matching animation
 * state. It fires when the animation has not yet caught up. The map is built in Start from the
 * states' static instances, and freeze maps to the idle animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class TBBAnimFallbackTransition : TBBAnimBase
{
    private Dictionary<HSMState, HSMState> _stateMapping;

    private void Start()
    {
        InitialiseDictionary();
    }

    /// <summary>
    /// Returns false when a state change is flagged as observed, or when the current state is null
    /// or unmapped. It also returns false when its own state is not a leaf or the animation already
    /// matches. Otherwise it sets TargetState before returning true, so GetTargetState and
    /// ExecuteTransitionAction use the mapped state.
    /// </summary>
    public override bool IsTriggered()
    {
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.StateChangeObserved, this))
        {
            return false;
        }

        var state = Singleton<PlayerPollingStation>.Instance.CurrentState;

        if (_stateMapping == null || state == null || !_stateMapping.ContainsKey(state))
        {
            return false;
        }

        var targetState = _stateMapping[state];

        if (!AssociatedState.IsLeafState() || Singleton<PlayerPollingStation>.Instance.AnimationState == targetState)
        {
            return false;
        }

        TargetState = targetState;

        return true;
    }

    private void Update()
    {
    }

    private void InitialiseDictionary()
    {
        // Every key Instance must exist by Start. A Dictionary rejects null keys and repeated
        // keys, so either one makes this initializer throw.
        _stateMapping = new Dictionary<HSMState, HSMState>()
            {
                { HSMBBStateIdle.Instance, HSMBBAnimationStateIdle.Instance },
                { HSMBBStateSwim.Instance, HSMBBAnimationStateSwim.Instance },
                { HSMBBStateStroke.Instance, HSMBBAnimationStateStroke.Instance },
                { HSMBBStatePaddle.Instance, HSMBBAnimationStatePaddle.Instance },
                { HSMBBStateRotate.Instance, HSMBBAnimationStateRotate.Instance },
                { HSMBBStateBullet.Instance, HSMBBAnimationStateBullet.Instance },
                { HSMBBStateHurt.Instance, HSMBBAnimationStateHurt.Instance },
                { HSMBBStateDie.Instance, HSMBBAnimationStateDie.Instance },
                { HSMBBStateFreeze.Instance, HSMBBAnimationStateIdle.Instance },
            };
    }
}
