/*
 * Holds a spline reference and a spline target speed for the camera, readable through two get-only
 * properties.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class CameraFollowSpline : Action
{
    [SerializeField]
    private AnimationCurve _maxSpeedCamera;
    [SerializeField]
    private BezierCurve _spline;

    [SerializeField]
    private float _speedSplineTarget = .01f;

    /// <summary>
    /// Get-only, so the speed can be changed only in the inspector.
    /// </summary>
    public float SpeedSplineTarget
    {
        get
        {
            return _speedSplineTarget;
        }
    }

    public BezierCurve Spline
    {
        get
        {
            return _spline;
        }
    }

    public override void Trigger()
    {
    }
}
