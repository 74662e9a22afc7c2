/// <summary>
/// Switches to the swim animation while the player is in the swim gameplay state.
/// </summary>
public class TBBAnimToSwim : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateSwim.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateSwim.Instance;
    }
}
