/*
 * Pulls the vehicle back towards a tether transform once it strays past a maximum distance, and
 * gives no force while it is inside. It remembers whether the last call was outside. On the first
 * call back inside, it asks the SteerForWanderReynolds on the same object to move straight with an
 * argument of 1.5. Gizmos show the tether radius and the last steering ray.
 */
using UnityEngine;

public class SteerForTetherObjectCenter : Steering
{
    [SerializeField]
    private Transform _tetherPosition;

    [SerializeField]
    private float _maximumDistance = 30;

    private Vector3 _steering;

    /// <summary>
    /// Set while the vehicle is beyond the radius, and used to detect the single call on which it
    /// re-enters.
    /// </summary>
    private bool _outsideMaximumDistance;

    public float MaximumDistance
    {
        get
        {
            return _maximumDistance;
        }
        set
        {
            // Negative values clamp to zero; a radius of zero makes any offset count as outside.
            _maximumDistance = Mathf.Clamp(value, 0, float.MaxValue);
        }
    }

    public Transform TetherPosition
    {
        get
        {
            return _tetherPosition;
        }

        set
        {
            _tetherPosition = value;
        }
    }

    public Vector3 TetherPositionVec
    {
        get
        {
            return _tetherPosition.position;
        }
    }


    protected override Vector3 CalculateForce()
    {
        // Reset on every call, so while inside the radius the gizmo draws no steering ray.
        _steering = Vector3.zero;
        Vector3 directionFromCenter = TetherPosition.position - this.Vehicle.Position;
        float directionMagnitude = directionFromCenter.magnitude;
        if (directionMagnitude > _maximumDistance)
        {
            _outsideMaximumDistance = true;
            // The pull is the full offset to the tether minus the current velocity, so it grows
            // the farther out the vehicle is.
            _steering = directionFromCenter - this.Vehicle.Velocity;
        }
        else
        {
            // This runs once per re-entry, because the flag is cleared straight away.
            if (_outsideMaximumDistance)
            {
                _outsideMaximumDistance = false;
                // Expects a SteerForWanderReynolds component on the same object.
                GetComponent<SteerForWanderReynolds>().MoveStraight(1.5f);
            }

        }
        return _steering;
    }

    void OnDrawGizmos()
    {
        if (TetherPosition != null && enabled)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(TetherPosition.position, _maximumDistance);
            if (_steering.sqrMagnitude > 0)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawRay(transform.position, _steering);
            }
        }
    }
}
