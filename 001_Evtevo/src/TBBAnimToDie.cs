/// <summary>
/// Switches to the die animation while the player is in the die gameplay state.
/// </summary>
public class TBBAnimToDie : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateDie.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateDie.Instance;
    }
}
