/*
 * Central store for camera settings. It holds the spline, a speed curve, the last fixed-position
 * trigger, two area rects and a bool, float and Vector3 value table keyed by camera enums. Awake
 * sets up the table with the comparers below before Start seeds its values. SetState and GetState
 * only store and return the given state object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraPollingStation : Singleton<CameraPollingStation>
{
    public AnimationCurve FollowSplineSpeedCurve;
    public BezierCurve SplineToFollow;
    public CameraMoveToFixedPosition LastCameraMoveToFixedPositionTrigger;

    private HSMState _currentState;
    private GenericPollingStation<CameraValuesBool, CameraValuesFloat, CameraValuesVector3> _values = new GenericPollingStation<CameraValuesBool, CameraValuesFloat, CameraValuesVector3>();
    public GenericPollingStation<CameraValuesBool, CameraValuesFloat, CameraValuesVector3> Values
    {
        get { return _values; }
    }

    /// <summary>
    /// Rect used by the camera tool to track when the player is inside a specific area so that the cam can be used
    /// </summary>
    public Rect FixedPositionRect { get; set; }
    public Rect MoveOnSplineSizeRect { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // Must run before any Set call, including the ones in Start, so it is done in Awake.
        _values.Init(CVBoolComparer.Instance, CVFloatComparer.Instance, CVVector3Comparer.Instance);  
    }

    void Start()
	{
        // Each of the three override speeds starts at -1, written with this component as the
        // source.
        _values.Set(CameraValuesFloat.OverrideMaxSpeedPosition, -1, this);
        _values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, -1, this);
        _values.Set(CameraValuesFloat.OverrideFixedPositionMaxSpeedPosition, -1, this);
	}

    public void SetState(HSMState newState)
    {
        _currentState = newState;
    }

    public HSMState GetState()
    {
        return _currentState;
    }
}

/// <summary>
/// Used by the value table. Compares two float keys directly and hashes by the enum's integer
/// value, so equal keys always share a hash.
/// </summary>
class CVFloatComparer : IEqualityComparer<CameraValuesFloat>
{
    public static readonly CVFloatComparer Instance = new CVFloatComparer();
    public bool Equals(CameraValuesFloat x, CameraValuesFloat y)
    {
        return x == y;
    }

    public int GetHashCode(CameraValuesFloat obj)
    {
        return (int)obj;
    }
}

/// <summary>
/// Same scheme as the float comparer, for Vector3 keys.
/// </summary>
class CVVector3Comparer : IEqualityComparer<CameraValuesVector3>
{
    public static readonly CVVector3Comparer Instance = new CVVector3Comparer();
    public bool Equals(CameraValuesVector3 x, CameraValuesVector3 y)
    {
        return x == y;
    }

    public int GetHashCode(CameraValuesVector3 obj)
    {
        return (int)obj;
    }
}

/// <summary>
/// Same scheme as the float comparer, for bool keys.
/// </summary>
class CVBoolComparer : IEqualityComparer<CameraValuesBool>
{
    public static readonly CVBoolComparer Instance = new CVBoolComparer();

    public bool Equals(CameraValuesBool x, CameraValuesBool y)
    {
        return x == y;
    }

    public int GetHashCode(CameraValuesBool obj)
    {
        return (int)obj;
    }
}
