/// <summary>
/// Switches to the bounce-back animation while the player is in the bounce-back gameplay state.
/// </summary>
public class TBBAnimToBounceBack : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateBounceBack.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateBounceBack.Instance;
    }
}
