/// <summary>
/// Re-enters the attack-combo animation while the player is in the attack-combo state, but only on
/// frames where no state change is flagged as observed.
/// </summary>
public class TBBAnimComboToCombo : TBBAnimBase
{
    private void Start()
    {
        TargetState = HSMBBAnimationStateAttackCombo.Instance;
    }

    public override bool IsTriggered()
    {
        return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.StateChangeObserved, this) && Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackCombo.Instance;
    }
}
