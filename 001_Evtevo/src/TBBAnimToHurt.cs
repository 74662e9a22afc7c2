/// <summary>
/// Switches to the hurt animation while the player is in the hurt gameplay state.
/// </summary>
public class TBBAnimToHurt : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateHurt.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateHurt.Instance;
    }
}
