/*
 * Steers the camera by writing flags and the spline to follow into the CameraPollingStation
 * singleton, with this component passed as the source of each write. ReturnToPlayer clears both
 * flags and drops the spline, which undoes the other two calls.
 */
using UnityEngine;

public class CameraInteractions : Singleton<CameraInteractions>
{
    public void MoveToFixedPosition(Vector3 position)
    {
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, true, this);
    }

    public void FollowSpline(BezierCurve spline)
    {
        Singleton<CameraPollingStation>.Instance.SplineToFollow = spline;
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFollowingSpline, true, this);
    }

    public void ReturnToPlayer()
    {
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, false, this);
        Singleton<CameraPollingStation>.Instance.SplineToFollow = null;
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFollowingSpline, false, this);
    }
}
