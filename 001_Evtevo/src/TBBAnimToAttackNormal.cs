/// <summary>
/// Switches to the standard attack animation while the player is in the standard attack state.
/// </summary>
public class TBBAnimToAttackNormal : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateAttackStandard.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackStandard.Instance;
    }
}
