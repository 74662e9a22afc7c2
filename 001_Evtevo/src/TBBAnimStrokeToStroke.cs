/*
 * Restarts the stroke animation while the player stays in the stroke gameplay state, on frames
 * with no observed state change.
 */
using UnityEngine;

public class TBBAnimStrokeToStroke : TBBAnimBase
{
    public TBBAnimStrokeToStroke()
        : base()
    {
    }

    private void Start()
    {
        TargetState = HSMBBAnimationStateStroke.Instance;
    }

    public override bool IsTriggered()
    {
        return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.StateChangeObserved, this) && Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateStroke.Instance;
    }
}
