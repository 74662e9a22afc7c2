/// <summary>
/// Switches to the success dance animation while the player is in the success dance gameplay state.
/// </summary>
public class TBBAnimToSuccessDance : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateSuccessDance.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateSuccessDance.Instance;
    }
}
