/*
 * Dashes the vehicle straight at the first current attack target, with external jump velocity,
 * external forces and normal translation switched off until exit. Each frame it moves toward the
 * target position captured on entry, then scans an overlap sphere on the obstacle layers. Another
 * dashable collider becomes the new target and is attacked at once. A blocking collider interrupts
 * the dash. Coming within the target's hit distance performs the Batman attack. DashTargetHit and
 * Interupted expose which of these outcomes happened.
 */
using UnityEngine;

public class HSMBBStateAttackBatmanDash : HSMBBStateBase<HSMBBStateAttackBatmanDash> {
    /// <summary>
    /// Becomes true once the vehicle is within hit distance, and is reset to false on every entry.
    /// </summary>
    public bool DashTargetHit { get; private set; }
    public bool Interupted { get; private set; }
    [SerializeField]
    private LayerMask _obstacles;
    [SerializeField]
    private float _quickness = 30;

    private float _hitDistance;
    private GameObject _target;
    private Vector3 _targetPosition;
    
    protected override void Enter() {
        base.Enter();

        PlayerInteractions.Instance.RespondToExternalJumpVelocity(false);
        PlayerInteractions.Instance.RespondToExternalForces(false);
        
        DashTargetHit = false;
        Interupted = false;
        // Only the first target is used, and a null first target interrupts the dash before
        // orientation or translation are changed.
        _target = Singleton<AttackControllerManager>.Instance.CurrentTargets[0];
        if (_target == null) {
            Interupted = true;
            return;
        }
        _targetPosition = _target.transform.position;
        // The stop distance comes from the target's OnBatmanDash component, so each dashable
        // object sets its own reach.
        _hitDistance = _target.GetComponent<OnBatmanDash>().HitDistance;

        Vector3 direction = _target.transform.position - BB_Vehicle.Instance.transform.position;
        BB_Vehicle.Instance.SetOrientation(direction.normalized);

        BB_Vehicle.Instance.TranslateDisabled = true;
    }

    protected override void Execute() {
        base.Execute();

        if (_target == null) {
            Interupted = true;
            return;
        }

        BB_Vehicle.Instance.MoveTowardsTarget(_targetPosition, _quickness);

        Collider[] objectsInRange = BB_Vehicle.Instance.CheckOverlapSphere(_obstacles.value);
        bool noPhysicalObstacle = false;
        foreach (Collider collider in objectsInRange) {
            if (collider != _target.collider) {
                OnBatmanDash dashableTarget = collider.GetComponent<OnBatmanDash>();
                if (dashableTarget != null && dashableTarget.Dashable) {
                    Singleton<AttackControllerManager>.Instance.ClearTargets(this);
                    Singleton<AttackControllerManager>.Instance.SetTarget(collider.gameObject);
                    Singleton<AttackControllerManager>.Instance.PerformAttack(Singleton<AttackControllerManager>.Instance.AttackBatman, this);

                    Interupted = true;
                    return;
                }
                else {
                    // Colliders reported as having no dash are skipped, while any other
                    // non-dashable collider in range sets the flag that interrupts the dash below.
                    if (BatmanDashManager.Instance.HasNoDash(collider))
                        continue;

                    noPhysicalObstacle = true;
                }
            }
        }
        if (noPhysicalObstacle) {
            Interupted = true;
            return;
        }

        // Distance is measured to the position stored on entry, not to the target's current
        // position.
        float distance = Vector3.Distance(BB_Vehicle.Instance.rigidbody.position, _targetPosition);
        if (distance < _hitDistance)
            Hit();
    }

    protected override void Exit() {
        base.Exit();

        PlayerInteractions.Instance.RespondToExternalJumpVelocity(true);
        PlayerInteractions.Instance.RespondToExternalForces(true);

        BB_Vehicle.Instance.TranslateDisabled = false;
    }

    private void Hit() {
        DashTargetHit = true;

        Singleton<AttackControllerManager>.Instance.PerformAttack(Singleton<AttackControllerManager>.Instance.AttackBatman, this);
    }
}
