/// <summary>
/// Switches to the stream idle animation while the player is in a push stream and not in a dialog.
/// </summary>
public class TBBAnimToIdleStream : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateIdleStream.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInPushStream, this) && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, this);
    }
}
