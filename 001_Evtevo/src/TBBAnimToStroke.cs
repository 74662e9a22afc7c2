/// <summary>
/// Switches to the stroke animation while the player is in the stroke gameplay state.
/// </summary>
public class TBBAnimToStroke : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateStroke.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateStroke.Instance;
    }
}
