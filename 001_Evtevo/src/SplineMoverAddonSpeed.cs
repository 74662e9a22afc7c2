/*
 * Adds a bonus to a spline mover's AddonSpeed while another collider stays in a trigger box. The
 * box runs MaxDistanceScaled back along local −X from a plane through this object's position.
 * Start picks the mover and sizes the box. OnTriggerStay classifies which side the collider is on,
 * then UpdateVolume measures its distance from the plane, eases that into _volume (0–1) and turns
 * it into speed. _volume and _currentDistance are shared with the gizmo drawing, and OnDisable and
 * Stop reset the bonus to zero.
 */
using UnityEngine;

public class SplineMoverAddonSpeed : MonoBehaviour
{
	[SerializeField] private float _speedIncreasePerSecondMin = 5;
	[SerializeField] private float _speedIncreasePerSecondMax = 10;
    [SerializeField]
    private MiveRix.SplineMover _splineMover;
    [SerializeField]
    private bool _useCameraSplineMover;

    [SerializeField]
    protected EaseType _fadeType = EaseType.Linear;
    [SerializeField]
    protected int _maxDistance = 20;
    [SerializeField]
    private float _height = 10;

    private float HeightScaled { get { return _height * transform.localScale.z; } }
    private float MaxDistanceScaled { get { return _maxDistance * transform.localScale.x; } }

    private float _minVolume;
    private float _maxVolume = 1;

    /// <summary>
    /// -1 means no distance has been measured yet; SetGizmoDistance replaces it with the full
    /// range.
    /// </summary>
    private float _currentDistance = -1;

    private Plane _plane;
    private TrPosition _trPosition;
    private float _volume;

    protected void OnEnable()
    {
        // When FirstTimeOnEnableCall returns true nothing happens here; on other enables Start
        // runs again, rebuilding the plane and box collider.
        if (this.FirstTimeOnEnableCall())
        {
            return;
        }
        Start();
    }

    protected void OnDisable()
    {
        _splineMover.AddonSpeed = 0;
    }

    private BoxCollider _boxCollider;

	void Start ()
	{
        if (_useCameraSplineMover)
        {
            // Takes the first SplineMover among the camera object's children, inactive ones
            // included; indexing throws if there is none.
            _splineMover = HSMCameraStateFollowSpline.Instance.GetComponentsInChildren<MiveRix.SplineMover>(true)[0];
        }
        // The points P, P+up and P+forward (local axes) span the local YZ plane through this
        // object's position, so distance to the plane is measured along local X.
        Vector3 pointOnPlane = transform.position + transform.TransformDirection(0, 0, -1);
        Vector3 pointOnPlane2 = pointOnPlane + transform.TransformDirection(0, 1, 0);
        Vector3 pointOnPlane3 = pointOnPlane + transform.TransformDirection(0, 0, 1);

        _plane = new Plane(pointOnPlane, pointOnPlane2, pointOnPlane3);

        float XscaleFactorInverse = 1 / transform.lossyScale.x;
        float ZscaleFactorInverse = 1 / transform.lossyScale.z;
        
        if (GetComponent<BoxCollider>())
        {
            _boxCollider = GetComponent<BoxCollider>();
        }
        else
        {
            _boxCollider = gameObject.AddComponent<BoxCollider>();
        }

        // Centering the box half the range back along −X, with length MaxDistance on X, 1 on Y and
        // Height on Z, makes it reach from the plane to the far edge of the range.
        _boxCollider.center = new Vector3(MaxDistanceScaled / -2 * XscaleFactorInverse, 0, 0);

        _boxCollider.size = new Vector3(MaxDistanceScaled * XscaleFactorInverse, 1, HeightScaled * ZscaleFactorInverse);
        _boxCollider.isTrigger = true;
	}

    protected void OnDrawGizmos()
    {
        SetGizmoDistance();

        Gizmos.color = Color.white;

        // In white, the far edge plus two lines from the near corners to its center. In red, the
        // plane and a 15-unit +X line. In blue, the current distance, with alpha equal to _volume.
        Gizmos.DrawLine(transform.position + transform.TransformDirection(-MaxDistanceScaled, 0, HeightScaled / 2), transform.position + transform.TransformDirection(-MaxDistanceScaled, 0, HeightScaled / -2));
        Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0, HeightScaled / -2), transform.position + transform.TransformDirection(-MaxDistanceScaled, 0, 0));
        Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0, HeightScaled / 2), transform.position + transform.TransformDirection(-MaxDistanceScaled, 0, 0));

        
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0, HeightScaled / 2), transform.position + transform.TransformDirection(0, 0, HeightScaled / -2));
        
        Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0, 0), transform.position + transform.TransformDirection(15, 0, 0));


        Gizmos.color = new Color(0, 0, 1, _volume);
        Gizmos.DrawLine(transform.position + transform.TransformDirection(-_currentDistance, 0, HeightScaled / 2), transform.position + transform.TransformDirection(-_currentDistance, 0, HeightScaled / -2));
    }

    private void OnDestroy()
    {
        _destroyed = true;
    }

    private bool _destroyed;

    public void Stop()
    {
        _splineMover.AddonSpeed = 0;
    }

    private float Ease(EaseType type, float t, float d, float c = 1, float b = 0)
    {
        // Negative t becomes 0 and the result is clamped to [0,1]; a type not handled by the
        // switch yields 0.
        if (t < 0)
            t = 0;
        float fi = 0;
        switch (type)
        {
            case EaseType.Linear:
                fi = EaseLinear(t, d, c, b);
                break;
            case EaseType.Quadratic:
                fi = EaseQuadratic(t, d, c, b);
                break;
            case EaseType.Cubic:
                fi = EaseCubic(t, d, c, b);
                break;
            case EaseType.Quartic:
                fi = EaseQuartic(t, d, c, b);
                break;
        }
        return Mathf.Clamp01(fi);
    }

    private void UpdateVolume(Transform otherTransform)
    {
        Vector3 pointOnPlane = transform.position + transform.TransformDirection(0, 0, -1);
        Vector3 pointOnPlane2 = pointOnPlane + transform.TransformDirection(0, 1, 0);
        Vector3 pointOnPlane3 = pointOnPlane + transform.TransformDirection(0, 0, 1);

        _plane = new Plane(pointOnPlane, pointOnPlane2, pointOnPlane3);

        _currentDistance = _plane.GetDistanceToPoint(otherTransform.position);
        _currentDistance = Mathf.Abs(_currentDistance);

        // Nearer the plane gives a larger t: with MaxDistanceScaled 20 and distance 5, t is 15,
        // Linear gives 0.75 and Quadratic 0.5625.
        float timepassed = MaxDistanceScaled - _currentDistance;
        _volume = Ease(_fadeType, (timepassed), MaxDistanceScaled, 1) * (_maxVolume - _minVolume) + _minVolume;

        // With the defaults (5, 10, volume range 0–1), volume 0.75 gives 5 + 10 × 0.75 = 12.5, and
        // a collider on the plane gives 15.
        float newSpeed = _speedIncreasePerSecondMin + _speedIncreasePerSecondMax * (_volume);
        _splineMover.AddonSpeed = newSpeed;
    }

    private void SetTriggerRelativePositionOf(GameObject other)
    {
		if (_destroyed || other == null)
		{
			return;
		}
		
		float dot = Vector3.Dot(transform.TransformDirection(1, 0, 0), other.transform.position - transform.position);

        _trPosition = dot >= 0 ? TrPosition.Infront : TrPosition.Behind;
    }

    private float EaseLinear(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * t + b;
    }

    private float EaseQuadratic(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * (t) * t + b;
    }

    private float EaseCubic(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * (t) * t * t + b;
    }

    private float EaseQuartic(float t, float d, float c = 1, float b = 0)
    {
        t /= d;
        return c * (t) * t * t * t + b;
    }

    private void SetGizmoDistance()
    {
        // Keeps the range non-negative and moves an unset or out-of-range distance to the far
        // edge, so the blue gizmo line stays inside the zone.
        _maxDistance = Mathf.Max(_maxDistance, 0);

        if (_currentDistance < 0 || _currentDistance >= MaxDistanceScaled)
        {
            _currentDistance = MaxDistanceScaled;
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        if (enabled) {
    
            SetTriggerRelativePositionOf(other.gameObject);

            // The bonus updates only when the collider is in front or the classification equals
            // the enum's default value.
            if (_trPosition == TrPosition.Infront || _trPosition == default(TrPosition))
            {
                UpdateVolume(other.gameObject.transform);
            }
        }
    }
}
