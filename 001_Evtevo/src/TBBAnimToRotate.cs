/// <summary>
/// Switches to the rotate animation while the player is in the rotate gameplay state.
/// </summary>
public class TBBAnimToRotate : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateRotate.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateRotate.Instance;
    }
}
