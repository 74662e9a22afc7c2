/*
 * Runs a carryable physics object through its states: lying loose, carried in the player's hand,
 * pulled magnetically into a nearby socket, and held in that socket. FixedUpdate reads the use
 * button from the polling station to call PickUp or Drop, and the public MoveUpdate moves a
 * carried object toward and alongside the hand. Sockets report themselves through RegisterSocket
 * and UnregisterSocket; registering, or dropping near a free socket in line of sight, starts the
 * magnet, which Update advances until the object snaps in and InsertPlug is called. While
 * inserted, Update pins the object to the socket's transform, and the rigidbody is kinematic while
 * carried or inserted.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Pickup : MonoBehaviour, IPickupable
{
    public bool PickedUp
    {
        get
        {
            return _pickedUp;
        }
        protected set
        {
            _pickedUp = value;
        }
    }
    
    [SerializeField] private CarryVars _carryVariables;
    [SerializeField] protected Collider _collider;
    [SerializeField] private float _magnetSpeed;

    [SerializeField] protected GameObject _onInserted;
    [SerializeField] private GameObject _onRemoved;
    [SerializeField] private GameObject _onPickUp;
    [SerializeField] private GameObject _onDrop;
    /// <summary>
    /// Its radius, read once in Start, is how close the player must be to pick up; left unassigned,
    /// the distance stays 0 and the pickup test in FixedUpdate can never pass.
    /// </summary>
    [SerializeField] private SphereCollider _playerNearCollider;

    protected bool _inserted;
    /// <summary>
    /// Set together with _socketNearby by RegisterSocket but not cleared by UnregisterSocket, so an
    /// inserted object keeps following this socket.
    /// </summary>
    protected MonoBehaviour _lastSocket;
    protected ISocket _socketNearby;
    /// <summary>
    /// Subclasses can turn off the tunnelling check in DontGoThroughThings.
    /// </summary>
    protected bool _checkDontGoThroughThings = true;

    private bool _pickedUp;
    private float _addonAngle;
    private float _arriveSpeed;
    private bool _arrivedAtPlayer;
    private GameObject _beatBuddy;
    private float _distance;
    private float _distanceFactor;
    private bool _doMagnet;
    private int _layerMaskWall;
    private Quaternion _magnetRotationStart;
    private float _startDistance;
    private Quaternion _startRotation;
    private float _velAngle;
    private float _playerNearDistance;
    private float _distanceStart;
    private GameObject _highlight;
    private int _layerMaskWallEnemies;
    /// <summary>
    /// Rigidbody position at the end of the previous FixedUpdate; DontGoThroughThings casts from
    /// it.
    /// </summary>
    private Vector3 _previousPosition;

    public void AddConstantForce(Vector3 direction, float magnitude)
    {
        // Forces act only on a loose object; a carried one is kinematic and positioned by
        // MoveUpdate.
        if (PickedUp) return;

        rigidbody.AddForce(direction * magnitude);
    }

    /// <summary>
    /// Starts the pull only if the registered socket is empty, the object is not carried, and no
    /// wall blocks the straight line to it; while a wall blocks, it re-runs itself every 0.1 s
    /// through Invoke until the line clears or another condition fails.
    /// </summary>
    private void CheckSocketMagent()
    {
        if (_socketNearby != null && !_socketNearby.PlugInserted && !PickedUp)
        {
            Vector3 dis = ((MonoBehaviour)_socketNearby).transform.position - transform.position;
            if (!Physics.Raycast(transform.position, dis.normalized, dis.magnitude, _layerMaskWall))
            {
                MagnetStart();
                _doMagnet = true;
                _magnetRotationStart = transform.rotation;
                _distanceStart = Vector3.Distance(transform.position, _lastSocket.transform.position);

                // Drop sets the Default layer just before calling this, so a pull started by a
                // drop switches it back to Collectable.
                _collider.gameObject.layer = LayerMask.NameToLayer("Collectable");
            }
            else
            {
                Invoke("CheckSocketMagent", 0.1f);
            }
        }
    }

    private void AttachRigidbody()
    {
        rigidbody.isKinematic = true;
    }

    private void DetachRigidbody()
    {
        rigidbody.isKinematic = false;
    }

    /// <summary>
    /// Moves the object by push over timeToMove seconds with sine easing, perc = sin(π/2 ·
    /// elapsed/total), fast at first and slowing near the end; halfway through it has covered about
    /// 71% (sin 45°). It stays kinematic meanwhile so physics does not fight the motion.
    /// </summary>
    private IEnumerator PushOut(Vector3 push, float timeToMove)
    {
        rigidbody.isKinematic = true;
        float startTime = timeToMove;

        Vector3 start = transform.position;
        Vector3 end = transform.position + push;

        while (timeToMove > 0f)
        {
            float perc = (startTime - timeToMove) / startTime;
            perc = Mathf.Sin((Mathf.PI / 2f) * perc);

            transform.position = Vector3.Lerp(start, end, perc);

            timeToMove -= Time.deltaTime;
            yield return null;
        }

        rigidbody.isKinematic = false;
    }

    /// <summary>
    /// Casts from the player to the object against walls only; a hit means a wall lies between
    /// them, and push is the vector from the object to that hit point. Drop moves the object 1.5
    /// times that vector, which carries it past the wall surface onto the player's side.
    /// </summary>
    private bool CheckStuckInWall(out Vector3 push)
    {
        push = new Vector3();
        Vector3 dis = transform.position - _beatBuddy.transform.position;
        RaycastHit hit;
        if (Physics.Raycast(_beatBuddy.transform.position, dis, out hit, dis.magnitude, _layerMaskWall))
        {
            push = hit.point - transform.position;
            return true;
        }

        return false;
    }

    protected virtual void PlugInserted()
    {
        _inserted = true;

        _onInserted.Trigger(this);
    }

    protected virtual void PlugRemoved()
    {
        _inserted = false;

        _onRemoved.Trigger(this);
    }

    protected virtual void MagnetStart() { }

    protected virtual void Start()
    {
        // Seeds the tunnelling cast so the first FixedUpdate does not cast from the origin.
        _previousPosition = rigidbody.position;

        _beatBuddy = PlayerInteractions.Instance.Beatbuddy;
        // Bit masks for raycasts: walls alone for line of sight and the stuck test, walls plus
        // enemies for tunnelling.
        _layerMaskWall = (1 << LayerMask.NameToLayer("Wall"));
        _layerMaskWallEnemies = (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Enemies"));

        if (_playerNearCollider != null) _playerNearDistance = _playerNearCollider.radius;

        TouchBase touchBase = GetComponentInChildren<TouchBase>();

        if (touchBase == null)
        {
            Debug.LogError("Missing touch stuff in PICKUP!", gameObject);
            // Returning here leaves _highlight null; every later use of it is null-checked.
            return;
        }

        Transform tTrans = touchBase.transform;
        if (tTrans.childCount > 0)
        {
            // The first child of the TouchBase is the highlight, hidden on pickup and shown again
            // after a drop only on touch input.
            _highlight = tTrans.GetChild(0).gameObject;
        }
    }

    protected virtual void FixedUpdate()
    {
        // Pickup needs all four: not carried, use button pressed this physics step, player closer
        // than the near-collider radius, and the player not already carrying a pickup.
        if (!PickedUp && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsUseButtonDownAndUsableFixedUpdate, this) &&
            Vector3.Distance(_beatBuddy.transform.position, transform.position) < _playerNearDistance &&
            !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this))
        {
            PickUp();

            if (_onPickUp != null)
            {
                _onPickUp.Trigger(this);
            }
        }

        if (PickedUp && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsUseButtonUpAndUsableFixedUpdate, this))
        {
            Drop();
        }

        bool check = _checkDontGoThroughThings && !PickedUp;
        // The tunnelling check runs only for a loose object faster than 10 units/s; comparing
        // sqrMagnitude with 10² avoids a square root.
        check = check && rigidbody.velocity.sqrMagnitude > 10f * 10f;

        DontGoThroughThings(check);
    }
    
    protected virtual void Update()
    {
        if (_doMagnet && _magnetSpeed > 0f)
        {
            if (_lastSocket == null)
            {
                _doMagnet = false;
                return;
            }
            else
            {
                _distance = Vector3.Distance(transform.position, _lastSocket.transform.position);
                // Example: MagnetRange 5 and distance 4 give factor 4/10 = 0.4 (capped at 0.9), so
                // inverse is 0.6; with _magnetSpeed 2 the rate is max(0.75, 1.2) · 5 = 6 units/s.
                // Closer means a faster approach, and the 0.75 floor keeps it moving when the
                // factor hits the cap.
                _distanceFactor = _distance / (((ISocket)_lastSocket).MagnetRange + 5f);
                if (_distance > 0.05f)
                {
                    if (_distanceFactor > 0.9)
                        _distanceFactor = 0.9f;
                    float inverse = (1f - _distanceFactor);
                    // Runs from 0 at _distanceStart, where the pull began, to 1 at the socket, so
                    // the object turns into the socket's rotation as it arrives.
                    float rotationProgress = 1f - _distance / _distanceStart;
                    transform.rotation = Quaternion.Lerp(_magnetRotationStart, _lastSocket.transform.rotation, rotationProgress);
                    transform.position = Vector3.MoveTowards(transform.position,
                        _lastSocket.transform.position, Mathf.Max(0.75f, inverse * _magnetSpeed) * Time.deltaTime * 5f);
                }
                // Within 0.05 units it snaps exactly onto the socket; the plug is inserted only if
                // that socket is still registered and empty, but the pull ends either way.
                if (Vector3.Distance(transform.position, _lastSocket.transform.position) <= 0.05f)
                {
                    transform.rotation = _lastSocket.transform.rotation;
                    transform.position = _lastSocket.transform.position;
                    if (_socketNearby != null && !_socketNearby.PlugInserted)
                    {
                        AttachRigidbody();
                        _socketNearby.InsertPlug(this);
                        PlugInserted();
                    }
                    CheckHighlight();
                    _doMagnet = false;
                }
            }
        }
        if (_inserted)
        {
            // Unity's null check is true for a destroyed socket, which ends the inserted state
            // instead of pinning to it.
            if (_lastSocket == null)
            {
                _inserted = false;
            }
            else
            {
                transform.position = _lastSocket.transform.position;
                transform.rotation = _lastSocket.transform.rotation;
            }
        }
    }

    protected virtual void CheckHighlight() { }

    /// <summary>
    /// Cancels any pull, turns kinematic and records the start distance and rotation that
    /// MoveUpdate interpolates from; _arriveSpeed starts at 10 and grows while the object flies to
    /// the hand.
    /// </summary>
    protected virtual void PickUp()
    {
        _doMagnet = false;
        _collider.gameObject.layer = LayerMask.NameToLayer("Collectable");
        PickedUp = true;
        _arrivedAtPlayer = false;
        _arriveSpeed = 10f;

        Vector3 hand = Singleton<BBAnimationController>.Instance.Hand.position;
        hand.y -= 0.2f;

        _startDistance = (transform.position - hand).magnitude;
        _startRotation = transform.rotation;

        AttachRigidbody();

        // Unplugs only when this exact object sits in the socket, so picking up near a socket
        // holding another plug leaves that plug alone.
        if (_socketNearby != null &&
            _socketNearby.PlugInserted &&
            _socketNearby.InsertedPickup == this)
        {
            _socketNearby.RemovePlug(this);
            PlugRemoved();
        }

        PlayerInteractions.Instance.StartCarryingPickup(this);
        CheckHighlight();

        if (_highlight != null)
        {
            _highlight.SetActive(false);
        }
    }

    protected virtual void Drop(bool giveVelocity = true)
    {
        Vector3 push;
        push = new Vector3();
            
        // The stuck test runs only when velocity is given, and before the layer and rigidbody
        // change.
        bool stuck = giveVelocity && CheckStuckInWall(out push);

        _collider.gameObject.layer = LayerMask.NameToLayer("Default");
        DetachRigidbody();

        if (giveVelocity)
        {
            Vector3 vel = _beatBuddy.rigidbody.velocity;
            // Inherits the player's velocity capped at 20 units/s: a player moving at (30, 0, 40),
            // magnitude 50, passes on (12, 0, 16).
            if (vel.magnitude > 20f) vel = vel.normalized * 20f;

            rigidbody.velocity = vel;
            rigidbody.angularVelocity = _beatBuddy.rigidbody.angularVelocity;
        }

        PickedUp = false;
        PlayerInteractions.Instance.StopCarryingPickup();
        CheckHighlight();
        // Called after PickedUp is cleared because CheckSocketMagent refuses while carried; a free
        // socket in sight therefore pulls the dropped object in at once.
        CheckSocketMagent();

        if (stuck)
        {
            StartCoroutine(PushOut(push * 1.5f, 0.2f));
        }

        if (_onDrop != null)
        {
            _onDrop.Trigger(this);
        }

        if (_highlight != null && InputDeviceManager.IsTouch)
        {
            _highlight.SetActive(true);
        }
    }

    /// <summary>
    /// Stores the socket in both fields, then tries to start the pull at once.
    /// </summary>
    public virtual void RegisterSocket(ISocket socket)
    {
        _socketNearby = socket;
        _lastSocket = socket as MonoBehaviour;
        CheckSocketMagent();
        CheckHighlight();
    }

    public virtual void UnregisterSocket(ISocket socket)
    {
        // Clears only when the leaving socket is the current one, so an unregister from an older
        // socket does not cancel a newer one.
        if (_socketNearby == socket)
        {
            _socketNearby = null;
            _doMagnet = false;
        }

        CheckHighlight();
    }

    /// <summary>
    /// Drops, then for each IsBeatbuddyInsideCondition under this object sends a trigger exit for
    /// the player's collider by hand and, 0.1 s later, switches that condition's collider off and
    /// on, resetting its trigger contacts.
    /// </summary>
    public void ForceDrop()
    {
        Drop();

        Collider playerCollider = PlayerInteractions.Instance.Player.collider;

        foreach (var c in GetComponentsInChildren<IsBeatbuddyInsideCondition>())
        {
            c.OnTriggerExit(playerCollider);

            // Copied into a loop-local variable so each delayed lambda captures its own condition.
            IsBeatbuddyInsideCondition condition = c;
            this.DelayExec(0.1f, () =>
            {
                condition.collider.enabled = false;
                condition.collider.enabled = true;
            }, false, false);
        }
    }

    /// <summary>
    /// Position of a carried object at the start of the latest MoveUpdate, before that call moves
    /// it.
    /// </summary>
    public Vector3 LastPosition { get; private set; }

    /// <summary>
    /// Casts along the last physics step's movement, extended by 0.5. Example: moved 2 units, range
    /// 2.5; a hit at up to 2.25 puts the body 0.5 back from the hit along the movement and zeroes
    /// its velocity, while a hit beyond 2.25 is ignored. _previousPosition is refreshed every step
    /// even with the check off, so a cast never spans several steps.
    /// </summary>
    private void DontGoThroughThings(bool check)
    {
        if (check)
        {
            var dif = rigidbody.position - _previousPosition;
            var dis = dif.magnitude;
            var range = dis + 0.5f;

            RaycastHit hit;
            if (Physics.Raycast(_previousPosition, dif, out hit, range, _layerMaskWallEnemies))
            {
                float distance = hit.distance;

                if (distance <= range - 0.25f)
                {
                    rigidbody.position = hit.point - dif.normalized * 0.5f;
                    rigidbody.velocity = Vector3.zero;
                }
            }
        }

        _previousPosition = rigidbody.position;
    }

    public void MoveUpdate()
    {
        // Unity's overloaded equality makes this true once the component is destroyed, so a stale
        // reference does no work.
        if (this == null) return;

        if (PickedUp)
        {
            var paddleETC = Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateBase<HSMBBStatePaddle>.Instance;
            LastPosition = transform.position;	
            bool right = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this);
            float beatBuddyAngle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
            // Lean from speed: the player's squared speed times VelocityAngleFactor, clamped to
            // 0..MaxVelocityAngle.
            float tempAngle = Mathf.Clamp(_beatBuddy.rigidbody.velocity.sqrMagnitude * _carryVariables.VelocityAngleFactor, 0f, _carryVariables.MaxVelocityAngle);

            if (!paddleETC)
            {
                // Outside the paddle state the previous lean is scaled by |(|angle mod 180| −
                // 90)/90|: 1 at 0° or 180°, 0.5 at 45°, 0 at 90°.
                float inverse = Math.Abs((Math.Abs(beatBuddyAngle%180f) - 90f) / 90f);
                _velAngle *= inverse;
            }

            // Moves a fifth of the way toward the new lean on each call.
            _velAngle = Mathf.Lerp(_velAngle, tempAngle,  0.2f);

            // Mirrors the carry angle for the left side: IdleAngle 30 and lean 10 give 40 facing
            // right and 320 facing left.
            _addonAngle = right ? _carryVariables.IdleAngle + _velAngle : 360 - _carryVariables.IdleAngle - _velAngle;


            Vector3 handPos = Singleton<BBAnimationController>.Instance.Hand.position;
            // The hand's height is dropped, so the object flies to and is carried at world y 0.
            handPos.y = 0f;
            if (!_arrivedAtPlayer)
            {
                // _arriveSpeed grows by 50 units/s every second; the rotation blends by the
                // fraction of _startDistance already covered, and within 0.1 units the object
                // counts as arrived.
                transform.position = Vector3.MoveTowards(transform.position, handPos,
                    _arriveSpeed * Time.deltaTime);
                _arriveSpeed += Time.deltaTime * 50f;

                float distance = (transform.position - handPos).magnitude;

                transform.rotation = Quaternion.Lerp(_startRotation,
                    Quaternion.Euler(0f, beatBuddyAngle + _addonAngle, 0f), 1f - distance / _startDistance);

                if (distance <= 0.1f)
                {
                    _arrivedAtPlayer = true;
                }
            }
            else
            {
                //offset
                Vector3 offset = _carryVariables.Anchor;
                // Facing right flips the whole anchor; facing left flips only its z.
                if (right)
                {
                    offset *= -1f;
                }
                else
                {
                    offset.z *= -1f;
                }
                    
                    

				
                // In the paddle state, facing left turns the target a further 180°, x is flipped
                // again, and the offset is applied in the object's rotation from before this
                // call's lerp, relative to the hand.
                if (paddleETC)
                {
						
                    if (!right)
                    {
                        _addonAngle -= 180f;
                    }

                    offset.x *= -1f;

                    transform.position = handPos + transform.rotation * offset;

                    //rotation
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, beatBuddyAngle + _addonAngle, 0f), _carryVariables.PaddleRotationLerpFactor);

                }
                else
                {
                    // Elsewhere the rotation target is _addonAngle alone, without the player's
                    // orientation; the offset is converted into the object's local axes, x
                    // negated, and added as a world-space shift.
                    transform.position = handPos;
                    transform.rotation = Quaternion.Lerp(transform.rotation,
                        Quaternion.Euler(0f, _addonAngle, 0f), _carryVariables.RotationLerpFactor);

                    Vector3 newOffset = transform.InverseTransformPoint(transform.position + offset);
                    newOffset.x *= -1;
                    transform.position += newOffset;
                }
            }
        }
    }
}
