/*
 * Dashes at a combo-dash target. On entry it performs the combo-dash attack with the trigger mode
 * set to None, takes the first current target and that target's stop distance, faces it and
 * disables translation. Each frame the vehicle moves toward the target's position from entry. Any
 * overlapping obstacle collider that is neither the target nor one of its children sets
 * Interupted. Coming within the OnComboDash hit distance sets DashTargetHit. Exit restores
 * translation.
 */
using UnityEngine;

public class HSMBBStateAttackComboDash : HSMBBStateBase<HSMBBStateAttackComboDash> {
    public bool DashTargetHit { get; private set; }
    public bool Interupted { get; private set; }
    public GameObject Target {
        get {
            return _target;
        }
    }
    [SerializeField]
    private LayerMask _obstacles;
    [SerializeField]
    private float _quickness = 30;

    private float _hitDistance;
    private GameObject _target;
    private Vector3 _targetPosition;

    protected override void Enter() {
        base.Enter();
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AttackButtonUsed, true, this);

        DashTargetHit = false;
        Interupted = false;

        AttackDataComboDash attackDataComboDash = Singleton<AttackControllerManager>.Instance.AttackDataComboDash;
        // Trigger mode is set to None on the shared combo-dash attack data before the attack runs,
        // and the target list read below is taken after this call.
        attackDataComboDash.TriggerMode = AttackDataTriggerMode.None;
        Singleton<AttackControllerManager>.Instance.PerformAttack(Singleton<AttackControllerManager>.Instance.AttackDataComboDash, this);

        _target = Singleton<AttackControllerManager>.Instance.CurrentTargets[0];
        
        _targetPosition = _target.transform.position;
        _hitDistance = _target.GetComponent<OnComboDash>().HitDistance;

        Vector3 direction = _target.transform.position - BB_Vehicle.Instance.transform.position;
        BB_Vehicle.Instance.SetOrientation(direction.normalized);

        BB_Vehicle.Instance.TranslateDisabled = true;
    }

    protected override void Execute() {
        base.Execute();
        BB_Vehicle.Instance.MoveTowardsTarget(_targetPosition, _quickness);

        Collider[] objectsInRange = BB_Vehicle.Instance.CheckOverlapSphere(_obstacles.value);
        foreach (Collider collider in objectsInRange) {
            // Colliders that are children of the target are excluded, so the target's own parts do
            // not interrupt the dash.
            if (collider != _target.collider && !collider.transform.IsChildOf(_target.transform)) {
                Debug.Log("Combo Dash Interupted: ", collider.gameObject);
                Interupted = true;
                return;
            }
        }

        float distance = Vector3.Distance(BB_Vehicle.Instance.rigidbody.position, _targetPosition);
        if (distance < _hitDistance)
            Hit();
    }

    protected override void Exit() {
        base.Exit();

        BB_Vehicle.Instance.TranslateDisabled = false;
    }

    private void Hit() {
        DashTargetHit = true;
    }
}
