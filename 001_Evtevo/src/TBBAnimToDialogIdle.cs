/// <summary>
/// Switches to the idle animation during dialog, only while that idle state has not been entered,
/// so it fires once.
/// </summary>
public class TBBAnimToDialogIdle : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateIdle.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateDialog.Instance && !HSMBBAnimationStateIdle.Instance.Entered;
    }
}
