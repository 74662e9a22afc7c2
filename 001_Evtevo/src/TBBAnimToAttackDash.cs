/// <summary>
/// Switches to the dash attack animation while the player is in either of the two dash attack
/// gameplay states.
/// </summary>
public class TBBAnimToAttackDash : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateAttackDash.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackBatmanDash.Instance || Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackComboDash.Instance;
    }
}
