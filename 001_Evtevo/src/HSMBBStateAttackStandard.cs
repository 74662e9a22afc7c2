/*
 * Performs a standard attack. On entry it starts the state timer, records the attack time, aligns
 * to the hit direction, performs the normal attack and stops the player. After the attack's delay
 * it fires effects and launches the player. Each frame it counts the timer down and applies
 * external force, and exit clears the targets. AllowNextHit gates repeat attacks by the time
 * elapsed since the last entry.
 */
using UnityEngine;

public class HSMBBStateAttackStandard : HSMBBStateBase<HSMBBStateAttackStandard> {
    /// <summary>
    /// For example, after an entry at Time.time 10 with _hitPauseTime at 0.14, the next hit opens
    /// after 10.14. Inside a push stream the pause is 0.5, so it opens after 10.5.
    /// </summary>
    public bool AllowNextHit {
        get {
            if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInPushStream, this))
                return Time.time > _lastAttackTime + _hitPauseTimeInPushStream;
            return Time.time > _lastAttackTime + _hitPauseTime;
        }
    }
    public float StateTimeRemaining {
        get {
            return _stateTimeRemaining;
        }
    }

    [SerializeField]
    private GameObject _onAttackStandardHitFail;
    [SerializeField]
    private GameObject _onAttackStandardHit;
    [SerializeField]
    private float _stateDuration = 0.5f;
    /// <summary>
    /// The success and fail pairs set the launch speed and drag after a hit and after a miss, and
    /// the fail default is faster.
    /// </summary>
    [SerializeField]
    private float _attackVelocitySuccess = 1;
    [SerializeField]
    private AnimationCurve _attackDragForceSuccess = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
    [SerializeField]
    private float _attackVelocityFail = 10;
    [SerializeField]
    private AnimationCurve _attackDragForceFail = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
    [SerializeField]
    private float _hitPauseTime = .14f;
    [SerializeField]
    private float _hitPauseTimeInPushStream = 0.5f;

    private float _stateTimeRemaining;
    /// <summary>
    /// Holds the Time.time of the last entry, which AllowNextHit compares against.
    /// </summary>
    private float _lastAttackTime;

    protected override void Enter() {
        base.Enter();

        _stateTimeRemaining = _stateDuration;
        _lastAttackTime = Time.time;

        Vector3 hitDirection = Singleton<AttackControllerManager>.Instance.HitDirection;

        Align(hitDirection);

        BB_Vehicle.Instance.ApplyExternalForce();

        AttackDataNormal attackNormal = Singleton<AttackControllerManager>.Instance.AttackNormal;
        AttackCallbackData[] callbackData = Singleton<AttackControllerManager>.Instance.PerformAttack(attackNormal, this);
        
        // The player is stopped now, and the launch velocity from DelayMovement is applied later,
        // when the delayed callback runs.
        PlayerInteractions.Instance.StopPlayer();
        // The lambda captures the callback array and hit direction from this entry.
        this.DelayExec(Singleton<AttackControllerManager>.Instance.AttackNormal.Delay, () => {
            TriggerEffects(callbackData, hitDirection);
        });
    }

    protected override void Execute() {
        base.Execute();

        // Only counts down, with no clamp, so StateTimeRemaining can go negative.
        _stateTimeRemaining -= Time.deltaTime;

        BB_Vehicle.Instance.ApplyExternalForce();
    }

    protected override void Exit() {
        base.Exit();

        Singleton<AttackControllerManager>.Instance.ClearTargets(this);
    }

    /// <summary>
    /// Sets a launch along the hit direction and registers the drag curve for this object with the
    /// force manager.
    /// </summary>
    private void DelayMovement(Vector3 hitDirection, float attackVelocity, AnimationCurve dragForce) {
        BB_Vehicle.Instance.SetInputJumpVelocity(hitDirection, attackVelocity);
        Singleton<ForceManager>.Instance.AddDragForce(this.gameObject, dragForce);
    }

    /// <summary>
    /// Walks every callback. Each successful hit fires the hit effect at its target. Misses and
    /// empty results fire the fail effect at the hit center. A single successful hit anywhere in
    /// the array selects the success velocity and drag for the launch.
    /// </summary>
    private void TriggerEffects(AttackCallbackData[] callbackData, Vector3 hitDirection) {
        bool successfulHit = false;
        foreach (AttackCallbackData callback in callbackData) {
            if (callback is AttackCallbackDataNormal) {
                AttackCallbackDataNormal callbackDataNormal = (AttackCallbackDataNormal)callback;
                
                if (callbackDataNormal.SuccessfulHit) {
                    if (_onAttackStandardHit != null)
                        _onAttackStandardHit.transform.position = callbackDataNormal.Target.transform.position;
                    TriggerUtility.Trigger(_onAttackStandardHit, this);
                    successfulHit = true;
                }
                else if (_onAttackStandardHitFail != null) {
                    _onAttackStandardHitFail.transform.position = Singleton<AttackControllerManager>.Instance.HitCenter;
                    TriggerUtility.Trigger(_onAttackStandardHitFail, this);
                }
            }
            else if (callback is AttackCallbackDataNone) {
                if (_onAttackStandardHitFail != null) {
                    _onAttackStandardHitFail.transform.position = Singleton<AttackControllerManager>.Instance.HitCenter;
                    TriggerUtility.Trigger(_onAttackStandardHitFail, this);
                }
            }
            else
                Debug.LogError("False Callback data type Attack Standar: " + callback.GetType(), this.gameObject);
        }

        if (successfulHit)
            DelayMovement(hitDirection, _attackVelocitySuccess, _attackDragForceSuccess);
        else
            DelayMovement(hitDirection, _attackVelocityFail, _attackDragForceFail);
    }

    /// <summary>
    /// Follows the same alignment rule as the other attack states. After idle, a near-zero
    /// direction uses the current animation side, and sideways directions turn ±90 degrees about y
    /// before the orientation is set.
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
