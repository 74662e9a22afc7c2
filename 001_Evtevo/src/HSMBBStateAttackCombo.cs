/*
 * Plays one combo punch. On entry it aligns to the hit direction, launches the vehicle forward
 * with a drag curve, performs the combo attack and fires effects from the first callback result.
 * Each frame it adds to an execution timer and applies external force. StateFinished turns true
 * once the timer reaches the polled animation state change time. NextComboAllowed opens after a
 * minimum delay unless the punch was final, and DontClearTarget lets exit keep the targets.
 */
using UnityEngine;

public class HSMBBStateAttackCombo : HSMBBStateBase<HSMBBStateAttackCombo> {
    public bool StateFinished { get; private set; }
    /// <summary>
    /// For example, with _minTimeTillNextCombo at 0.1, a non-final punch allows the next combo once
    /// execution time reaches 0.1 seconds.
    /// </summary>
    public bool NextComboAllowed {
        get {
            return _stateExecutionTime >= _minTimeTillNextCombo && !_isFinalComboPunch;
        }
    }
    /// <summary>
    /// Reset to false on every entry, so it has to be set after Enter for the targets to survive
    /// exit.
    /// </summary>
    public bool DontClearTarget { get; set; }

    [SerializeField]
    private GameObject _onComboHit;
    [SerializeField]
    private GameObject _onComboFail;
    [SerializeField]
    private GameObject _onFinalComboHit;
    [SerializeField]
    private float _minTimeTillNextCombo = .1f;
    [SerializeField]
    private float _attackForwardSpeed = 10;
    /// <summary>
    /// The default curve is flat at zero over the range 0 to 1.
    /// </summary>
    [SerializeField]
    private AnimationCurve _attackForwardDragForce = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));

    private float _stateExecutionTime;
    private bool _isFinalComboPunch;

    protected override void Enter() {
        base.Enter();

        StateFinished = false;
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AttackButtonUsed, true, this);

        DontClearTarget = false;
        _stateExecutionTime = 0;
        Vector3 hitDirection = Singleton<AttackControllerManager>.Instance.HitDirection;

        Align(hitDirection);

        // Sets a speed of _attackForwardSpeed along the hit direction, which the drag curve
        // registered next with the force manager then damps.
        BB_Vehicle.Instance.SetInputJumpVelocity(hitDirection, _attackForwardSpeed);
        Singleton<ForceManager>.Instance.AddDragForce(this.gameObject, _attackForwardDragForce);

        BB_Vehicle.Instance.ApplyExternalForce();

        AttackDataCombo attackCombo = Singleton<AttackControllerManager>.Instance.AttackCombo;
        AttackCallbackData[] callbackData = Singleton<AttackControllerManager>.Instance.PerformAttack(attackCombo, this);
        // Only the first callback result decides which effect plays.
        TriggerEffects(callbackData[0]);
    }

    protected override void Execute() {
        base.Execute();

        _stateExecutionTime += Time.deltaTime;
        if (_stateExecutionTime >= Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.AnimationStateChangeTime, this))
            StateFinished = true;

        BB_Vehicle.Instance.ApplyExternalForce();
    }

    protected override void Exit() {
        base.Exit();

        // Zeroing the timer here means NextComboAllowed reads false after exit, as long as the
        // minimum delay is positive.
        _stateExecutionTime = 0;
        if (!DontClearTarget)
            Singleton<AttackControllerManager>.Instance.ClearTargets(this);
    }

    /// <summary>
    /// Positions and fires the effect object that matches the result, and records whether this
    /// punch was the final one. A combo hit counts as final once CurrentComboHit reaches
    /// ComboHitsToDestroy, for example the third hit of three. Hit effects are placed at the
    /// target, and miss effects at the attack's hit center. A combo-dash result never marks a punch
    /// as final.
    /// </summary>
    private void TriggerEffects(AttackCallbackData callbackData) {
        _isFinalComboPunch = false;
        if (callbackData is AttackCallbackDataCombo) {
            AttackCallbackDataCombo callbackDataCombo = (AttackCallbackDataCombo)callbackData;
            if (callbackDataCombo.SuccessfulHit) {
                if (callbackDataCombo.CurrentComboHit >= callbackDataCombo.ComboHitsToDestroy) {
                    _isFinalComboPunch = true;
                    if (_onFinalComboHit != null) {
                        _onFinalComboHit.transform.position = callbackDataCombo.Target.transform.position;
                        TriggerUtility.Trigger(_onFinalComboHit, this);
                    }
                }
                else if (_onComboHit != null) {
                    _onComboHit.transform.position = callbackDataCombo.Target.transform.position;
                    TriggerUtility.Trigger(_onComboHit, this);
                }
            }
            else if (_onComboFail != null) {
                _onComboFail.transform.position = Singleton<AttackControllerManager>.Instance.HitCenter;
                TriggerUtility.Trigger(_onComboFail, this);
            }
        }
        else if (callbackData is AttackCallbackDataComboDash) {
            AttackCallbackDataComboDash callbackDataComboDash = (AttackCallbackDataComboDash)callbackData;

            if (callbackDataComboDash.SuccessfulHit) {
                if (_onComboHit != null) {
                    _onComboHit.transform.position = callbackDataComboDash.Target.transform.position;
                    TriggerUtility.Trigger(_onComboHit, this);
                }
            }
            else if (_onComboFail != null) {
                _onComboFail.transform.position = Singleton<AttackControllerManager>.Instance.HitCenter;
                TriggerUtility.Trigger(_onComboFail, this);
            }
        }
        else
            Debug.LogError("False Callback data type Attack Combo: " + callbackData.GetType(), this.gameObject);
    }

    /// <summary>
    /// Follows the same alignment rule as the other attack states. After idle, a near-zero
    /// direction snaps to the current animation side. Sideways directions turn ±90 degrees about y,
    /// so (1,0,0) and (-1,0,0) both face (0,0,1).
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
