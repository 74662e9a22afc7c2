/// <summary>
/// Switches to the idle animation during freeze, only while that idle state has not been entered
/// yet.
/// </summary>
public class TBBAnimToFreezeIdle : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateIdle.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateFreeze.Instance && !HSMBBAnimationStateIdle.Instance.Entered;
    }
}
