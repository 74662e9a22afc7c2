/*
 * Rigidbody mover for the player: other components queue forces and a target rotation, and
 * FixedUpdate applies them once per physics step, overwrites velocity with any jump velocity,
 * publishes orientation, velocity and speed to PlayerPollingStation, clears the per-step guards
 * and finally raycasts from the previous position to catch tunnelling. The flags it obeys and the
 * external force, drag and external jump inputs are read from PlayerPollingStation. Teleport parks
 * the body as kinematic on the PlayerTeleport layer, and FixedUpdate skips all work until
 * PerformTeleport restores it.
 */
using UnityEngine;
using System.Collections;

public class PlayerVehicle : MonoBehaviour {
    [SerializeField]
    private LayerMask _collisionLayers;

    private bool _collisionDetected;
    private float _colliderRadius;
    /// <summary>
    /// Each force method accumulates at most once per fixed step; FixedUpdate resets all three
    /// guards.
    /// </summary>
    private bool _inputForceSemaphore;
    private bool _externalForceSemaphore;
    private bool _dragForceSemaphore;

    private int _layerPlayerTeleport;
    private int _preTeleportLayer;

    private RaycastHit _hitInfo;

    private const float _skinWidth = 0f;
    /// <summary>
    /// Copied into _partialExtend in Start; DontGoThroughThings places the body this far behind a
    /// raycast hit.
    /// </summary>
    private const float _minExtend = 0.32f;
    private float _partialExtend;

    /// <summary>
    /// Cleared only on steps where movement runs, so forces queued while CanMove is false or
    /// translation is disabled carry over to a later step.
    /// </summary>
    protected Vector3 _forcesToBeApplied = Vector3.zero;
    protected Quaternion _rotationToBeApplied = Quaternion.identity;

    /// <summary>
    /// FixedUpdate clears this every step, whether or not it was applied.
    /// </summary>
    protected Vector3 _jumpToVelocity;

    public Vector3 PreviousPosition {
        get { return _previousPosition; }
        set { _previousPosition = value; }
    }

    public bool TranslateDisabled {
        get { return _translateDisabled; }
        set { _translateDisabled = value; }
    }

    private float _overrideMaxSpeed;
    private Vector3 _previousPosition;
    private bool _translateDisabled;
    private Vector3 _teleportPosition;
    private bool _performTeleport;

    public float GetColliderRadius() {
        // Expects a SphereCollider; any other collider type logs an error and yields radius 0.
        SphereCollider threshold = collider as SphereCollider;
        if (threshold != null)
            return threshold.radius;

        Debug.LogError("No Sphere Collider on Player", gameObject);
        return 0f;
    }

    public Collider[] CheckOverlapSphere(int layers) {
        // Searches 0.5 beyond the radius cached in Start: a radius of 0.5 queries a sphere of 1.0.
        return Physics.OverlapSphere(rigidbody.position, _colliderRadius + 0.5f, layers);
    }

    public float GetSpeed() {
        return rigidbody.velocity.magnitude;
    }

    public Vector3 GetVelocity() {
        return rigidbody.velocity;
    }

    public void SetInputJumpVelocity(Vector3 direction, float speed) {
        _jumpToVelocity = direction * speed;
    }

    public void StopVehicle() {
        // Kinematic bodies, as during a teleport, are left untouched.
        if (!rigidbody.isKinematic)
            rigidbody.velocity = Vector3.zero;
    }

    public void TeleportInstant(Vector3 newPosition) {
        transform.position = newPosition;
        // Moving PreviousPosition too keeps the next tunnelling raycast from sweeping the whole
        // jump from the old spot.
        _previousPosition = newPosition;
    }

    public void Teleport(Vector3 newPosition) {
        _teleportPosition = newPosition;
        _previousPosition = newPosition;
        // Only the first of overlapping teleports saves the layer, so a second call cannot store
        // PlayerTeleport as the layer to restore.
        if(!_performTeleport)
            _preTeleportLayer = gameObject.layer;
        _performTeleport = true;
        gameObject.layer = _layerPlayerTeleport;
        rigidbody.isKinematic = true;
        rigidbody.MovePosition(newPosition);

        // PerformTeleport is deferred through two nested DelayExecNextFixedUpdate calls; until
        // then FixedUpdate returns early, so no forces, polling updates or raycast happen.
        this.DelayExecNextFixedUpdate(() =>
        {
            this.DelayExecNextFixedUpdate(PerformTeleport);
        });
    }

    /// <summary>
    /// Restores physics, drops any velocity, puts back the saved layer and resets PreviousPosition
    /// to the destination so the next raycast starts there.
    /// </summary>
    private void PerformTeleport()
    {
        rigidbody.isKinematic = false;
        rigidbody.velocity = Vector3.zero;
        gameObject.layer = _preTeleportLayer;
        PreviousPosition = _teleportPosition;
        _performTeleport = false;
    }

    public void CancelDeactivateBullet() {
        // The string overload only stops a coroutine started under that same name.
        StopCoroutine("DeactivateBulletModeNextFixedUpdate");
    }

    public void RemoveForces() {
        _forcesToBeApplied = Vector3.zero;
    }

    protected void OnCollision(RaycastHit collision)
    {
        // Only the first hit counts until SetBack clears the flag two fixed steps later; hits on
        // objects with BeatbuddyDontBounceBack are ignored.
        if (!_collisionDetected && collision.transform.GetComponent<BeatbuddyDontBounceBack>() == null)
        {
            _collisionDetected = true;
            Vector3 direction = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);
            // Angle between input direction and surface normal, 0 to 180 degrees: driving straight
            // into a wall, (1,0,0) against normal (-1,0,0), gives 180.
            float collisionAngle = Vector3.Angle(direction, collision.normal);
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.CollisionAngle, collisionAngle, this);
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.BounceBackNormal, collision.normal, this);
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetected, true, this);
            StartCoroutine(SetBack());
        }
    }

    /// <summary>
    /// Read-and-clear: the polled external jump velocity is zeroed on each call, so it is consumed
    /// even when RespondToExternalJumpVelocity rejects it.
    /// </summary>
    Vector3 GetExternalJumpVelocity()
    {
        Vector3 externalJumpVelocity
            = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.ExternalJumpVelocity, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.ExternalJumpVelocity, Vector3.zero, this);
        return externalJumpVelocity;
    }

    private IEnumerator SetBack()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        _collisionDetected = false;
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetected, false, this);
    }

    private IEnumerator DeactivateBulletModeNextFixedUpdate() {
        yield return new WaitForFixedUpdate();
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsBullet, false, this);
    }

    private void UpdatePollingStation() {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, rigidbody.rotation.eulerAngles.y, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.Velocity, rigidbody.velocity, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Speed, rigidbody.velocity.magnitude, this);
    }

    protected virtual void DontGoThroughThings()
    {
        // Casts from last step's position toward the current one, 0.5 past the distance moved.
        // Moving from (0,0,0) to (2,0,0) gives extend 2.5; a hit at 1.5 lies within 2.25, so the
        // body is set to 1.5 - 0.32, that is (1.18,0,0), and ForceManager.RemoveAllForces is
        // called, while a hit at 2.4 only reports the collision.
        var direction = rigidbody.position - PreviousPosition;
        var distance = direction.magnitude;
        float extend = distance + 0.5f;
        if (Physics.Raycast(PreviousPosition, direction, out _hitInfo, extend, _collisionLayers.value))
        {
            // The collision callback is deferred to the next fixed update and uses a copy of this
            // step's hit, so a later raycast cannot replace it.
            RaycastHit hit = _hitInfo;
            this.DelayExecNextFixedUpdate(() =>
            {
                OnCollision(hit);
            });

            if (_hitInfo.distance <= extend - 0.25f)
            {
                rigidbody.position = _hitInfo.point - direction.normalized * _partialExtend;
                Singleton<ForceManager>.Instance.RemoveAllForces();
            }
        }
        // Stored after any correction, so the next cast starts from where the body now is.
        PreviousPosition = rigidbody.position;
    }

    protected virtual void FixedUpdate()
    {
        rigidbody.WakeUp();
        if (_performTeleport) {
            return;
        }
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CanMove, this))
        {
            // Rotation queued by the orientation methods is applied only while CanMove holds.
            rigidbody.MoveRotation(_rotationToBeApplied);

            if (!TranslateDisabled)
            {
                if(_forcesToBeApplied != Vector3.zero)
                    rigidbody.AddForce(_forcesToBeApplied);
                _forcesToBeApplied = Vector3.zero;
                // Internal and external jump velocities add up: (2,0,0) plus (0,0,3) gives
                // (2,0,3), which replaces the velocity outright with Y forced to 0.
                Vector3 internalJumpVelocty = _jumpToVelocity;
                Vector3 externalJumpVelocity = GetExternalJumpVelocity();
                if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RespondToExternalJumpVelocity, this))
                {
                    internalJumpVelocty += externalJumpVelocity;
                }

                // The zero check comes before Y is cleared, so a purely vertical jump such as
                // (0,5,0) still sets velocity to zero.
                if(internalJumpVelocty != Vector3.zero)
                {
                    internalJumpVelocty.y = 0;
                    rigidbody.velocity = internalJumpVelocty;
                }
            }
        }
        _jumpToVelocity = Vector3.zero;

        UpdatePollingStation();

        // Guards are cleared after the forces were used, so each force source can queue again for
        // the next step.
        _inputForceSemaphore = false;
        _externalForceSemaphore = false;
        _dragForceSemaphore = false;

        DontGoThroughThings();
    }

    protected virtual void Start()
    {
        PreviousPosition = rigidbody.position;

        _partialExtend = _minExtend;
        TranslateDisabled = false;
        _colliderRadius = GetColliderRadius();
        _layerPlayerTeleport = LayerMask.NameToLayer("PlayerTeleport");
        // With zero sleep thresholds and WakeUp each step, low speed alone does not put the body
        // to sleep.
        rigidbody.sleepVelocity = 0;
        rigidbody.sleepAngularVelocity = 0;
    }

    public virtual void AddInputForce(Vector3 force)
    {
		// A second input force in the same step logs an error and is dropped; the guard is set
		// only when a force is accepted.
		if(_inputForceSemaphore)
		{
			Debug.LogError("Try to Apply Input Force multiple times in one Frame");
			return;
		}
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(
            PlayerValuesPollingTypeBool.RespondToInputForces,
            this))
        {
            _forcesToBeApplied += force;
            _inputForceSemaphore = true;
        }
    }

    public virtual void ApplyExternalForce()
    {
        // Unlike input and drag, a repeat external force in the same step is ignored without
        // logging.
        if (_externalForceSemaphore)
        {
            return;
        }
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(
            PlayerValuesPollingTypeBool.RespondToExternalForces,
            this))
        {
			Vector3 externalForce = 
				Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(
					PlayerValuesPollingTypeVector3.ExternalForce, this);

				_forcesToBeApplied += externalForce;

            _externalForceSemaphore = true;
        }
    }

    public virtual void ApplyDragForce()
    {
        if (_dragForceSemaphore)
        {
			Debug.LogError("Try to Apply External Drag multiple times in one Frame");
            return;
        }
        if (!Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RespondToDragForces, this))
        {
            return;
        }
        float dragForceMagnitude = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(
        PlayerValuesPollingTypeFloat.DragForceMagnitude, this);
        // Drag opposes velocity: velocity (4,0,0) with magnitude 0.5 queues (-2,0,0); a zero or
        // negative magnitude queues nothing and leaves the guard open.
        if (dragForceMagnitude > 0)
        {
            _forcesToBeApplied += -rigidbody.velocity * dragForceMagnitude;
            _dragForceSemaphore = true;
        }
    }

    public virtual void OverrideCurrentOrientationInstantly(Vector3 newDirection)
    {
        // A zero vector is ignored rather than turned into yaw 0.
        if (newDirection == Vector3.zero)
        {
            return;
        }

        // Direction angle on the XZ plane, negated into yaw: (0,0,1) gives 90 degrees and yaw -90.
        float angle = Mathf.Atan2(newDirection.z, newDirection.x) * Mathf.Rad2Deg;

        Quaternion newRotation = Quaternion.Euler(new Vector3(0, -angle, 0));
		_rotationToBeApplied = newRotation;
		// Setting both the body and the queued rotation keeps the next FixedUpdate from turning
		// back to an older queued rotation.
		rigidbody.rotation = newRotation;
    }

    public virtual void MoveTowardsTarget(Vector3 target, float quickness)
    {
        // Only the target is flattened; the step is capped at quickness times deltaTime, for
        // example 10 x 0.02 = 0.2 units per call.
        target.y = 0;
        Vector3 newPosition = Vector3.MoveTowards(rigidbody.position, target, quickness * Time.deltaTime);
        rigidbody.MovePosition(newPosition);
    }

    public virtual void SetOrientation(Vector3 newDirection)
    {
        Vector2 temp = new Vector2(newDirection.x, newDirection.z);
        SetOrientation(temp);
    }

    public virtual void SetOrientation(Vector2 newDirection)
    {
        if (newDirection == Vector2.zero)
            return;

        float angle = Mathf.Atan2(newDirection.y, newDirection.x) * Mathf.Rad2Deg;

        var newRotation = Quaternion.Euler(new Vector3(0, -angle, 0));
        // Only queues the rotation; FixedUpdate applies it while CanMove holds.
        _rotationToBeApplied = newRotation;
    }

    public virtual void SetOrientationAddAngle(Vector3 newDirection, float addedAngle)
    {
        if (newDirection == Vector3.zero)
            return;

        // Rotates the direction about Y first: (1,0,0) with 90 degrees becomes (0,0,-1), atan2
        // gives -90 and the resulting yaw is 90.
        var addedRotation = Quaternion.Euler(0,addedAngle,0);

        var rotated = addedRotation * newDirection;

        float angle = Mathf.Atan2(rotated.z, rotated.x) * Mathf.Rad2Deg;

        Quaternion newRotation = Quaternion.Euler(new Vector3(0, -angle, 0));
        _rotationToBeApplied = newRotation;
    }

    public virtual void SetOrientation(float angle)
    {
        // Same negated convention as the vector overloads: angle 90 gives yaw -90.
        Quaternion newRotation = Quaternion.Euler(new Vector3(0, -angle, 0));
        _rotationToBeApplied = newRotation;
    }

    public virtual void AdjustOrientation(Vector3 newDirection, float rotationDelta)
    {
        Vector2 temp = new Vector2(newDirection.x, newDirection.z);
        AdjustOrientation(temp, rotationDelta);
    }

    public virtual void AdjustOrientation(Vector2 newDirection, float rotationDelta)
    {
        if (newDirection == Vector2.zero)
            return;

        float angle = Mathf.Atan2(newDirection.y, newDirection.x) * Mathf.Rad2Deg;

        Quaternion targetRotation = Quaternion.Euler(new Vector3(0, -angle, 0));
        Quaternion startRotation = rigidbody.rotation;
        // Turns from the body's current rotation by at most rotationDelta times deltaTime degrees:
        // 360 at 0.02 s allows 7.2 degrees per call.
        Quaternion newRotation = Quaternion.RotateTowards(startRotation, targetRotation, rotationDelta * Time.deltaTime);
        _rotationToBeApplied = newRotation;
    }
}
