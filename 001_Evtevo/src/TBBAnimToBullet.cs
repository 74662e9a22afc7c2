/// <summary>
/// Switches to the bullet animation while the player is in the bullet state, on frames with no
/// observed state change.
/// </summary>
public class TBBAnimToBullet : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateBullet.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateBullet.Instance && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.StateChangeObserved, this);
    }
}
