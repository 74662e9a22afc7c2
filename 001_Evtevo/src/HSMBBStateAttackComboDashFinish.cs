/*
 * Lands the combo-dash hit. On entry it faces the player toward the first current target, performs
 * the combo-dash attack and fires a hit or miss effect from the first callback. Each frame it
 * counts StateTimeRemaining down from the serialized duration and applies external force. Exit
 * only calls the base.
 */
using UnityEngine;

public class HSMBBStateAttackComboDashFinish : HSMBBStateBase<HSMBBStateAttackComboDashFinish> {
    public float StateTimeRemaining {
        get {
            return _stateTimeRemaining;
        }
    }
    [SerializeField]
    private float _stateDuration = 0.5f;
    [SerializeField]
    private GameObject _onComboHit;
    [SerializeField]
    private GameObject _onComboFail;

    private float _stateTimeRemaining;
    
    /// <summary>
    /// Kept from Enter because the miss effect is placed along this direction later.
    /// </summary>
    private Vector3 _hitDirection;

    protected override void Enter() {
        base.Enter();

        _stateTimeRemaining = _stateDuration;
        
        // This vector from player to target is not normalized, so its length scales the miss
        // offset.
        _hitDirection = Singleton<AttackControllerManager>.Instance.CurrentTargets[0].transform.position - Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
        Align(_hitDirection);

        AttackCallbackData[] callbackData = Singleton<AttackControllerManager>.Instance.PerformAttack(Singleton<AttackControllerManager>.Instance.AttackDataComboDash, this);
        TriggerEffects(callbackData[0]);
    }

    protected override void Execute() {
        base.Execute();

        _stateTimeRemaining -= Time.deltaTime;

        BB_Vehicle.Instance.ApplyExternalForce();
    }

    protected override void Exit() {
        base.Exit();
    }

    /// <summary>
    /// Only combo-dash results produce effects; any other callback type does nothing here.
    /// </summary>
    private void TriggerEffects(AttackCallbackData callbackData) {
        if (callbackData is AttackCallbackDataComboDash) {
            AttackCallbackDataComboDash callbackDataComboDash = (AttackCallbackDataComboDash)callbackData;

            if (callbackDataComboDash.SuccessfulHit) {
                if (_onComboHit) {
                    _onComboHit.transform.position = callbackDataComboDash.Target.transform.position;
                    TriggerUtility.Trigger(_onComboHit, this);
                }
            }
            else if (_onComboFail) {
                // Places the miss effect at the player position plus the hit direction times the
                // normal attack's hit center distance. For example, a target 2 units away along +x
                // with a distance of 1.5 puts the effect 3 units along +x.
                _onComboFail.transform.position = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this) + _hitDirection * Singleton<AttackControllerManager>.Instance.AttackNormal.HitCenterDistance;
                TriggerUtility.Trigger(_onComboFail, this);
            }
        }
    }

    /// <summary>
    /// Follows the same alignment rule as the other attack states, applied to the raw
    /// player-to-target vector. For (0,0,-1), straight behind, Atan2 returns pi, so the positive
    /// branch is taken and the player faces (1,0,0).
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
