/// <summary>
/// Falls back to the default idle animation when the player is out of a push stream or in a dialog.
/// This is the exact negation of TBBAnimToIdleStream's condition.
/// </summary>
public class TBBAnimToIdleDefault2 : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateIdleDefault.Instance;
    }

    public override bool IsTriggered()
    {
        return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInPushStream, this) || Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, this);
    }
}
