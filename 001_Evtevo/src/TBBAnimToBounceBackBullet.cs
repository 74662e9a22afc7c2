/// <summary>
/// Switches to the bullet bounce-back animation while the player is in the bullet bounce-back
/// gameplay state.
/// </summary>
public class TBBAnimToBounceBackBullet : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateBounceBackBullet.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateBounceBackBullet.Instance;
    }
}
