/// <summary>
/// Switches to the paddle animation while the player is in the paddle gameplay state.
/// </summary>
public class TBBAnimToPaddle : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStatePaddle.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStatePaddle.Instance;
    }
}
