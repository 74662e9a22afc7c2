/// <summary>
/// Switches to the matching dash-finish animation while the player is in the corresponding
/// dash-finish gameplay state.
/// </summary>
public class TBBAnimToBatmanDashFinish : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateAttackBatmanDashFinish.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackBatmanDashFinish.Instance;
    }
}
