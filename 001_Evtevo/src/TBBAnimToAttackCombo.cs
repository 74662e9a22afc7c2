/// <summary>
/// Switches to the attack-combo animation while the player is in the combo attack state or its
/// dash-finish state.
/// </summary>
public class TBBAnimToAttackCombo : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateAttackCombo.Instance;
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackCombo.Instance || Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackComboDashFinish.Instance;
    }
}
