/*
 * Moves the camera to a fixed rectangle placed around this object and keeps that rectangle up to
 * date while fixed mode lasts. Trigger clears the camera's fixed and spline state, then sets the
 * new speeds, attraction and rectangle in a DelayExec callback. Update recomputes the rectangle
 * every frame while active, so moving or scaling the object moves the target. When anything else
 * clears IsFixedPosition, Update stops the override target and this instance goes idle.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class CameraMoveToFixedPosition : Action
{
    /// <summary>
    /// Static, so it is shared by every instance and records which one triggered last.
    /// </summary>
    private static CameraMoveToFixedPosition _lastMoveToAction;

    /// <summary>
    /// True from the deferred callback in Trigger until Update sees that fixed mode has ended.
    /// </summary>
    private bool _activated;

    [SerializeField]
    private float _fixedPositionBeatbuddyAttraction = 1f;

    [SerializeField]
    private float _overrideMaxSpeedPosition = 40;

    [SerializeField]
    private float _overrideMaxSpeedHeight = 40;

    [SerializeField]
    private Rect _targetRect = new Rect(0, 0, 20, 20);

    /// <summary>
    /// Until this instance is triggered, it does nothing each frame.
    /// </summary>
    public void Update()
    {
        if (_activated)
        {
            if (Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFixedPosition, this))
            {
                SetTargetRect();
            }
            else
            {
                // Another action has ended fixed mode, so the height override is released and
                // per-frame rect updates stop.
                Singleton<CameraMovement>.Instance.StopOverrideTarget();
                _activated = false;
            }
        }
    }

    /// <summary>
    /// Draws the same rectangle that SetTargetRect computes, so the editor shows the area the
    /// camera will use.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        var targetRect = _targetRect;
        targetRect.width *= transform.localScale.x;
        targetRect.height *= transform.localScale.z;
        targetRect.x += transform.position.x - (targetRect.width / 2);
        targetRect.y += transform.position.z - (targetRect.height / 2);

        Gizmos.DrawWireCube(targetRect.center.THToVector3(), new Vector3(targetRect.width, 0, targetRect.height));
    }

    public override void Trigger()
    {
        // Triggering the same instance again while its fixed mode is still on changes nothing.
        if(_lastMoveToAction == this)
        {
            if(Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFixedPosition, this))
            {
                return;
            }
        }

        _lastMoveToAction = this;
        Singleton<CameraPollingStation>.Instance.LastCameraMoveToFixedPositionTrigger = this;

        // Clearing first makes a switch between two fixed-position actions pass through the
        // non-fixed state.
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, false, this);
        Singleton<CameraPollingStation>.Instance.SplineToFollow = null;
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFollowingSpline, false, this);
        Singleton<CameraMovement>.Instance.OverrideTargetHeight(-1f);

        // Runs through DelayExec with zero delay, so the new values are set only after the reset
        // above.
        this.DelayExec(0, () => 
        {
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideFixedPositionMaxSpeedPosition, _overrideMaxSpeedPosition, this);
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideFixedPositionMaxSpeedHeight, _overrideMaxSpeedHeight, this);

            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, true, this);

            Singleton<CameraMovement>.Instance.FixedPositionBeatbuddyAttraction = _fixedPositionBeatbuddyAttraction;

            SetTargetRect();

            _activated = true;
        });
    }

    /// <summary>
    /// Scales the rect by the x and z scale and centres it on the object's x/z position. Example:
    /// rect (0,0,20,20), scale (2,1,0.5), position (10,0,30) gives width 40, height 10, x=-10,
    /// y=25, so the centre is (10,30).
    /// </summary>
    private void SetTargetRect()
    {
        var targetRect = _targetRect;
        targetRect.width *= transform.localScale.x;
        targetRect.height *= transform.localScale.z;
        targetRect.x += transform.position.x - (targetRect.width / 2);
        targetRect.y += transform.position.z - (targetRect.height / 2);

        Singleton<CameraPollingStation>.Instance.FixedPositionRect = targetRect;
    }
}
