/// <summary>
/// Switches to the idle animation while the player is in the idle gameplay state.
/// </summary>
public class TBBAnimToIdle : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateIdle.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateIdle.Instance;
    }
}
