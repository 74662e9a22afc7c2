/// <summary>
/// Fires once the dance state's beat count reaches its current animation's StateChangeOnBeat.
/// </summary>
public class NintentdoTransitionToIdle : TBBAnimBase {
    public override bool IsTriggered()
    {
        return NintendoHSMBBAnimationStateDance.Instance.CurrentBeat >= NintendoHSMBBAnimationStateDance.Instance.CurrentAnimation.StateChangeOnBeat;
    }
}
