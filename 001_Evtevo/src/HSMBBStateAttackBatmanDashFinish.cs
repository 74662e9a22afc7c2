/*
 * Runs the short follow-up after a Batman dash. On entry it faces the player toward the first
 * target and starts two countdowns. Each frame it ticks both countdowns down and applies external
 * force. StateTimeRemaining reports the time left in the state, and NextBatmanDashLocked stays
 * true until the shorter lock timer passes zero, so with the defaults a new dash opens after 0.15
 * of the 0.5 seconds.
 */
using UnityEngine;

public class HSMBBStateAttackBatmanDashFinish : HSMBBStateBase<HSMBBStateAttackBatmanDashFinish> {
    public float StateTimeRemaining {
        get {
            return _stateTimeRemaining;
        }
    }
    public bool Interupted { get; private set; }
    public bool NextBatmanDashLocked {
        get {
            return _timeTillNextBatmanDashRemaining > 0;
        }
    }
    [SerializeField]
    private float _stateDuration = 0.5f;
    [SerializeField]
    private float _timeTillNextBatmanDash = .15f;

    private float _stateTimeRemaining;
    private float _timeTillNextBatmanDashRemaining;

    protected override void Enter() {
        base.Enter();

        Interupted = false;
        var target = Singleton<AttackControllerManager>.Instance.CurrentTargets[0];
        if (target == null) {
            Interupted = true;
            return;
        }
        _stateTimeRemaining = _stateDuration;
        _timeTillNextBatmanDashRemaining = _timeTillNextBatmanDash;
        
        // This is the raw vector from the polled player position to the target, and Align uses it
        // to choose which side to face.
        Vector3 hitDirection = target.transform.position - Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);

        Align(hitDirection);
    }

    protected override void Execute() {
        base.Execute();

        _stateTimeRemaining -= Time.deltaTime;
        _timeTillNextBatmanDashRemaining -= Time.deltaTime;
        BB_Vehicle.Instance.ApplyExternalForce();
    }

    /// <summary>
    /// After idle, a direction with squared length under 0.2 is replaced by +x or -x, following the
    /// current animation side. A direction less than 90 degrees from +z disables alignment
    /// adjustment. A positive Atan2(x, z) rotates the direction by -90 degrees about y and aligns
    /// the animation right; any other value rotates by +90 degrees and aligns it left. For example,
    /// (1,0,0) and (-1,0,0) both end facing (0,0,1).
    /// </summary>
    private void Align(Vector3 hitDirection) {
        if ((Singleton<PlayerPollingStation>.Instance.LastState == HSMBBStateBase<HSMBBStateIdle>.Instance) && hitDirection.sqrMagnitude < .2f) {
            if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this))
                hitDirection = new Vector3(1, 0, 0);
            else
                hitDirection = new Vector3(-1, 0, 0);
        }

        if (Vector3.Angle(hitDirection, new Vector3(0, 0, 1)) < 90)
            Singleton<BBAnimationVehicle>.Instance.AdjustAlignmentEnabled = false;

        Vector3 rotatedHitDirection;
        if (Mathf.Atan2(hitDirection.x, hitDirection.z) > 0) {
            rotatedHitDirection = Quaternion.Euler(0, -90, 0) * hitDirection;
            if (!Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this))
                Singleton<BBAnimationVehicle>.Instance.AlignRight();
        }
        else {
            rotatedHitDirection = Quaternion.Euler(0, 90, 0) * hitDirection;
            if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this))
                Singleton<BBAnimationVehicle>.Instance.AlignLeft();
        }

        BB_Vehicle.Instance.SetOrientation(rotatedHitDirection);
    }
}
