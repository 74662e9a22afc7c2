/*
 * Avoids walls with a forward raycast plus two fanned side sensors, and keeps avoiding for a while
 * after the walls stop being seen. A forward hit starts a timer during which the side sensors, at
 * plus and minus _fanAngle degrees, also cast; every hit adds to the avoidance vector. While
 * avoiding, it disables SteerForWanderReynolds on the same object, and Update re-enables it when
 * the AvoidLast timer runs out. CalculateForce moves the state from Idle to Avoid to AvoidLast,
 * and Update counts the timers down and returns it to Idle.
 */
using UnityEngine;

public class SteerForWallAviodance : Steering
{
    [SerializeField]
    private float _avoidTime = 0.5f;

    [SerializeField]
    private float _detectionDistance = 5.0f;

    [SerializeField]
    private float _fanAngle = 30;

    /// <summary>
    /// Seconds the side sensors stay active after the latest contribution.
    /// </summary>
    [SerializeField]
    private float _useHelpingSensorsTime = 1.0f;

    /// <summary>
    /// Serialized so it shows in the inspector; Start resets it to Idle regardless of the value set
    /// there.
    /// </summary>
    [SerializeField]
    private WallAvoidanceState _state;

    [SerializeField]
    private LayerMask _layersChecked;

    [SerializeField]
    private bool _showGizmos = false;

    private Vector3 _avoidVector;
    private Vector3 _lastAvoidVector;

    /// <summary>
    /// Countdown copy of _useHelpingSensorsTime; the side sensors cast only while it is positive.
    /// </summary>
    private float _useHelpingSensorsTimeTemp = 0.0f;

    /// <summary>
    /// Countdown for the AvoidLast hold, run by Update.
    /// </summary>
    private float _avoidTimeTemp = 0.0f;

    private bool _forwardHit;

    /// <summary>
    /// Records that this component switched wander off, so that only this component switches it
    /// back on.
    /// </summary>
    private bool _steerWanderTurnedOff = false;

    /// <summary>
    /// Side sensor ranges start at half the forward range and lengthen while they keep hitting.
    /// </summary>
    private float _detectionDistanceHelpSensorRight;

    private float _detectionDistanceHelpSensorLeft;


    // Use this for initialization
    protected override void Start()
    {
        _state = WallAvoidanceState.Idle;
        ResetHelpSensorsDetectionDistance();
    }




    // Update is called once per frame
    void Update()
    {
        // The sensor timer counts down only while Idle, so it stays full through Avoid and
        // AvoidLast.
        if (_state == WallAvoidanceState.Idle)
        {
            if (_useHelpingSensorsTimeTemp > 0)
            {
                _useHelpingSensorsTimeTemp -= Time.deltaTime;
            }
        }

        if (_state == WallAvoidanceState.AvoidLast)
        {
            if (_avoidTimeTemp > 0)
            {
                _avoidTimeTemp -= Time.deltaTime;
                // Reaching zero ends the hold: the state returns to Idle, wander is restored if
                // this component turned it off, and the side ranges shrink back.
                if (_avoidTimeTemp <= 0)
                {
                    _state = WallAvoidanceState.Idle;
                    if (_steerWanderTurnedOff)
                    {
                        GetComponent<SteerForWanderReynolds>().enabled = true;
                        _steerWanderTurnedOff = false;
                    }
                    ResetHelpSensorsDetectionDistance();
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        if (_showGizmos)
        {
            Gizmos.color = Color.red;

            Gizmos.DrawRay(transform.position, transform.forward * _detectionDistance);

            // Side rays are drawn only while the sensors are active, at their current, possibly
            // lengthened, ranges.
            if (_useHelpingSensorsTimeTemp > 0)
            {
                Gizmos.DrawRay(transform.position, Quaternion.Euler(0, _fanAngle, 0) * transform.forward * _detectionDistanceHelpSensorRight);
                Gizmos.DrawRay(transform.position, Quaternion.Euler(0, -_fanAngle, 0) * transform.forward * _detectionDistanceHelpSensorLeft);
            }
        }

    }

    protected override Vector3 CalculateForce()
    {

        _avoidVector = Vector3.zero;

        RaycastHit LookAhead;

        bool forwardHit;

        forwardHit = Physics.Raycast(transform.position, transform.forward, out LookAhead, _detectionDistance, _layersChecked);
        if (forwardHit)
        {
            _useHelpingSensorsTimeTemp = _useHelpingSensorsTime;
            // A forward hit adds the unit surface normal and refreshes the sensor timer.
            _avoidVector += LookAhead.normal;
        }

        // double check with smaller right angle
        if (_useHelpingSensorsTimeTemp > 0)
        {
            RaycastHit RightSideLookAhead;
            if (Physics.Raycast(transform.position, Quaternion.Euler(0, _fanAngle, 0) * transform.forward, out RightSideLookAhead, _detectionDistanceHelpSensorRight, _layersChecked))
            {
                // The weight grows as the wall gets closer: with range 2.5 and a hit at 0.5 the
                // normal is added twice over, and a hit at the edge of the range adds almost
                // nothing.
                _avoidVector += (_detectionDistanceHelpSensorRight - RightSideLookAhead.distance) * RightSideLookAhead.normal;
                // The range grows by 0.1 units per second of continued hits, until it is reset on
                // returning to Idle.
                _detectionDistanceHelpSensorRight += 0.1f * Time.deltaTime;
                _state = WallAvoidanceState.Avoid;
            }

            // double check with smaller left angle
            RaycastHit LeftSideLookAhead;
            if (Physics.Raycast(transform.position, Quaternion.Euler(0, -_fanAngle, 0) * transform.forward, out LeftSideLookAhead, _detectionDistanceHelpSensorLeft, _layersChecked))
            {
                _avoidVector += (_detectionDistanceHelpSensorLeft - LeftSideLookAhead.distance) * LeftSideLookAhead.normal;
                _detectionDistanceHelpSensorLeft += 0.1f * Time.deltaTime;
                _state = WallAvoidanceState.Avoid;
            }
        }

        // Any contribution keeps the state at Avoid, refreshes the sensor timer and stores the
        // vector for the hold phase.
        if (_avoidVector != Vector3.zero)
        {
            _state = WallAvoidanceState.Avoid;
            _useHelpingSensorsTimeTemp = _useHelpingSensorsTime;
            Debug.DrawRay(transform.position, _avoidVector, Color.cyan);
            _lastAvoidVector = _avoidVector;

            // Expects a SteerForWanderReynolds component on the same object.
            if (GetComponent<SteerForWanderReynolds>().enabled)
            {
                GetComponent<SteerForWanderReynolds>().enabled = false;
                _steerWanderTurnedOff = true;
            }
        }
        else
        {
            // The first empty frame after avoiding starts the hold timer; later empty frames stay
            // in AvoidLast until Update ends the hold.
            if (_state == WallAvoidanceState.Avoid)
            {
                _state = WallAvoidanceState.AvoidLast;
                _avoidTimeTemp = _avoidTime;
            }
        }
        // During the hold, the stored vector is returned instead of zero, so the turn carries on
        // for _avoidTime seconds.
        if (_state == WallAvoidanceState.AvoidLast)
        {
            Debug.DrawRay(transform.position, _lastAvoidVector * this.Weight, Color.cyan);
            return _lastAvoidVector;
        }
        return _avoidVector;
    }

    private static int CompareRaycastHitInfosbyDistance(RaycastHit x, RaycastHit y)
    {
        if (x.distance > y.distance)
        {
            return -1;
        }
        else if (x.distance < y.distance)
        {
            return 1;
        }
        // We can't decide, they're the same.
        return 0;
    }

    /// <summary>
    /// Called from Start and when the hold ends; a forward range of 5 gives side ranges of 2.5.
    /// </summary>
    private void ResetHelpSensorsDetectionDistance()
    {
        _detectionDistanceHelpSensorLeft = _detectionDistance / 2;
        _detectionDistanceHelpSensorRight = _detectionDistance / 2;
    }
}
