/// <summary>
/// Switches to the idle animation whenever the player is idle, with a crossfade time scaled by how
/// far the physics orientation is from 270 degrees.
/// </summary>
public class TBBAnimSwimToIdle : TBBAnimBase
{
    private float _maxDegreesDeltaIdle;

    private void Start()
    {
        TargetState = HSMBBAnimationStateIdle.Instance;
        // Read once in Start, so later changes to this polled value are not seen.
        _maxDegreesDeltaIdle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.MaxDegreesDeltaIdle, this);
    }

    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateIdle.Instance;
    }

    public override void ExecuteTransitionAction()
    {
        var crossfade = TargetState as IHSMBBAnimationStateCrossfade;
        if (crossfade != null)
        {
            var angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
            // Example: an angle of 180 gives a difference of 90; with a maximum of 180 the
            // crossfade time passed is 0.5.
            var angleDiff = UnityEngine.Mathf.Abs(UnityEngine.Mathf.DeltaAngle(270, angle));
            var multiplier = angleDiff / _maxDegreesDeltaIdle;
            crossfade.SetCrossfadeTime(multiplier, this);
        }
    }
}
