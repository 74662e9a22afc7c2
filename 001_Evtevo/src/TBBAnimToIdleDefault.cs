/// <summary>
/// Returns to the default idle animation once the dance reaches the change beat of its current
/// clip, or at once when the player carries a pickup.
/// </summary>
public class TBBAnimToIdleDefault : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateIdleDefault.Instance;
    }

    public override bool IsTriggered()
    {
        return HSMBBAnimationStateIdleDance1.Instance.CurrentBeat >= HSMBBAnimationStateIdleDance1.Instance.CurrentAnimation.StateChangeOnBeat || Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this);
    }

    public override void ExecuteTransitionAction()
    {
        // The base call sets the crossfade only on a target with the interface; this line also
        // sets it on HSMBBAnimationStateIdle, a separate state.
        base.ExecuteTransitionAction();
        HSMBBAnimationStateIdle.Instance.SetCrossfadeTime(CrossfadeTime, this);
    }
}
