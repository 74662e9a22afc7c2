/*
 * Moves a soldier's rigidbody from its steering behaviours each physics step. FixedUpdate does
 * nothing while the vehicle cannot move or the player-distance component is inactive. A pending
 * push-back takes over and decays by drag. Otherwise enabled steerings add forces up to MaxForce,
 * the body turns toward the total, and only the part along its facing is applied as smoothed
 * acceleration. The manager sets speed, force and turn rate, and triggers push-backs.
 */
using System.Linq;
using UnityEngine;
using UnitySteer;

public class SoldierVehicle : Vehicle
{
    [SerializeField]
    private float _maxDegreesDelta = 20f;

    [SerializeField]
    private float _drag = 1f;

    [SerializeField]
    private bool _showDebug;

    /// <summary>
    /// Width in degrees of the rear cone in which force is discarded; it grows with speed in
    /// AdjustBreakingZoneAngle.
    /// </summary>
    private float _brakingZoneAngle;

    private SoldierManager _manager;

    private Vector3 _smoothedAcceleration;

    private Vector3 _force;

    /// <summary>
    /// Same total without flow-field steering; its filtered form is only used for the debug ray.
    /// </summary>
    private Vector3 _forceWithoutFlow;

    private Vector3 _filteredForce;

    private Vector3 _filteredForceWithoutFlow;

    [SerializeField]
    private float _maxBrakingZoneAngle = 300f;

    private float _smoothedRotationAngle;

    private Vector3 _pushBackVelocity;

    public float MaxDegreesDelta
    {
        get
        {
            return _maxDegreesDelta;
        }
        set
        {
            _maxDegreesDelta = value;
        }
    }

    private void Start()
    {
        _manager = GetComponent<SoldierManager>();
        Radar = _manager.Radar;
        var steeringBehaviors=_manager.SteeringBehaviors;
		// Sorts ascending by Prioritization, so lower values accumulate first and use up MaxForce
		// before the others.
		Steerings = steeringBehaviors.OrderBy(S => S.Prioritization).ToArray();
    }

    public void PushBackSoldier(Vector3 force)
    {
        _pushBackVelocity = force;
    }

    private void FixedUpdate()
    {
        // Wenn Can Move false, dann stehen bleiben
        // false bei Bewegungsunfähigen Gegnern
        if(!CanMove)
        {
            return;
        }
        // Checke ob außerhalb der Raumliste, wenn ja dann nicht bewegen
        if(!_manager.ReactOnPlayerDistanceComp.Active)
        {
            return;
        }
        // While a push-back is pending, steering is skipped for the whole step.
        if( _pushBackVelocity.sqrMagnitude > 0f)
        {
            Vector3 deltaMovement = _pushBackVelocity * UnityEngine.Time.deltaTime;
			rigidbody.MovePosition(rigidbody.position + deltaMovement);
            // drag angriff
            _pushBackVelocity -= _pushBackVelocity.normalized * _drag;
            // Squared length is compared with drag, so the push stops once its length is at or
            // below the square root of drag, which is 1 with the default.
            if(_pushBackVelocity.sqrMagnitude <= _drag)
            {
                _pushBackVelocity = UnityEngine.Vector3.zero;
            }
            return;
        }

        _force = UnityEngine.Vector3.zero;
        _forceWithoutFlow = UnityEngine.Vector3.zero;
        _filteredForce = UnityEngine.Vector3.zero;
        _filteredForceWithoutFlow = UnityEngine.Vector3.zero;
        foreach (Steering steering in Steerings)
        {
            if (steering.enabled)
            {
                // Once the total reaches MaxForce, later, lower-priority steerings add nothing.
                if (_force.magnitude < MaxForce)
                {
                    _force = AccumulateForce(_force, steering.WeighedForce);
                    // Exact type comparison, so a subclass of SteerForFlowField is still counted
                    // as non-flow.
                    if(steering.GetType() != typeof(SteerForFlowField))
                    {
                        _forceWithoutFlow = AccumulateForce(_forceWithoutFlow, steering.WeighedForce);
                    }
                }
            }
        }
        // die lokalen Koordinaten des Vehicles werden angepasst, sodass die z Achse in Richtung der Kraft zeit
        RegenerateLocalSpace(_force.normalized);
        // Must come after the rotation and before Filter, which reads the angle set here.
        AdjustBreakingZoneAngle();
        // die Kraft wird gefiltert, sodass nur die Kraftanteile genommen werden, die Richtung des Vehicles zeigen
        _filteredForce = Filter(_force);
        _filteredForceWithoutFlow = Filter(_forceWithoutFlow);
        ApplySteeringForce(_filteredForce, UnityEngine.Time.fixedDeltaTime);
    }
    
    
    private void ApplySteeringForce(Vector3 force, float elapsedTime)
    {
        // A zero force cap, speed cap or time step leaves the body where it is.
        if ((MaxForce == 0f) || (MaxSpeed == 0f) || (elapsedTime == 0f))
        {
            return;
        }
        Vector3 clampedForce = Vector3.ClampMagnitude(force, MaxForce);
        Vector3 acceleration = clampedForce / Mass;
        // Drag against velocity is applied only when there is no net force and the vehicle has no
        // inertia.
        if ((acceleration.sqrMagnitude == 0f) && (!HasInertia))
        {
            Vector3 opposingForce = Velocity * _drag;
            acceleration -= opposingForce;
        }
        Vector3 newVelocity = Velocity;
        // Moves the running acceleration 40 percent of the way toward the new one, damping sudden
        // changes.
        _smoothedAcceleration = UnitySteer.OpenSteerUtility.blendIntoAccumulator(
        0.4f, acceleration, _smoothedAcceleration);
        newVelocity += (_smoothedAcceleration * elapsedTime);

        newVelocity = UnityEngine.Vector3.ClampMagnitude(newVelocity, MaxSpeed);
        // Planar vehicles keep their previous vertical velocity.
        if (IsPlanar)
        {
            newVelocity.y = Velocity.y;
        }
        // Speed sets the braking-zone width on the next step.
        Speed = newVelocity.magnitude;

        Vector3 deltaMovement = newVelocity * elapsedTime;
        rigidbody.MovePosition(rigidbody.position + deltaMovement);
    }

    /// <summary>
    /// Adds only as much of the new force as fits under MaxForce, keeping its direction; e.g.
    /// MaxForce 10 with a total of length 7 takes 3 units of a 5-long force.
    /// </summary>
    private Vector3 AccumulateForce(Vector3 runningTotal, Vector3 forceToAdd)
    {
        float remainingForce = MaxForce - runningTotal.magnitude;
        if ((forceToAdd.magnitude < remainingForce))
        {
            return (runningTotal + forceToAdd);
        }
        return (runningTotal + (forceToAdd.normalized * remainingForce));
    }

    protected override void RegenerateLocalSpace(Vector3 direction)
    {
        // Heading around the y axis in degrees, 0 along +z and 90 along +x; a zero force gives
        // Atan2(0, 0) = 0, so the target becomes +z.
        float angle = Mathf.Rad2Deg * Mathf.Atan2(direction.x, direction.z);
        // Goes 10 percent of the way toward the target heading each step, then RotateTowards caps
        // the turn at MaxDegreesDelta per second.
        _smoothedRotationAngle = Mathf.LerpAngle(_smoothedRotationAngle, angle, 0.1f);
        Quaternion startRotation = transform.rotation;
        Quaternion wantedRotation = Quaternion.Euler(
            new Vector3(0, _smoothedRotationAngle, 0));
        Quaternion rotation = Quaternion.RotateTowards(
            startRotation, wantedRotation, MaxDegreesDelta * Time.fixedDeltaTime);
        rigidbody.rotation = rotation;
    }

    public void LookAtPlayer()
    {
        Vector3 forward = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this) - transform.position;
        // The forward vector keeps the height difference, so the soldier tilts when the player is
        // higher or lower.
        rigidbody.rotation = Quaternion.LookRotation(forward);
    }

    private Vector3 Filter(Vector3 force)
    {
        // At the default maximum of 300 degrees and full speed the limit is 180 - 150 = 30, so
        // forces more than 30 degrees off forward are dropped; at zero speed the limit is 180 and
        // nothing is dropped.
        if (Vector3.Angle(transform.forward, force.normalized) > (180 - _brakingZoneAngle / 2))
        {
            return UnityEngine.Vector3.zero;
        }
        else
        {
            // Keeps only the component along the facing, so sideways force never moves the body
            // directly and turning comes from rotation.
            Vector3 ret = Vector3.Project(force, transform.forward);
            return ret;
        }
    }

    private void AdjustBreakingZoneAngle()
    {
        // Linear in speed; e.g. half of MaxSpeed gives 150 degrees with the default 300.
        _brakingZoneAngle = _maxBrakingZoneAngle * Speed / MaxSpeed;
    }

    private void OnDrawGizmos()
    {
        if (!_showDebug)
        {
            return;
        }
        // Zeichnen der Kraft ohne Flowfield
        Gizmos.color = Color.magenta;
        Gizmos.DrawRay(transform.position, _filteredForceWithoutFlow);
        // Zeichnen der gefilterten Kraft
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, _filteredForce);
    }
}
