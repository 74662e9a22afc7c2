/*
 * Returns the camera from any fixed position or spline path to following the player, after setting
 * how fast it may travel back.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class CameraGoBackToPlayer : Action
{
    [SerializeField]
    private AnimationCurve _maxVelocityHeight;

    [SerializeField]
    private AnimationCurve _maxVelocityPosition;

    [SerializeField]
    private float _overrideMaxSpeedPosition = 40;

    [SerializeField]
    private float _overrideMaxSpeedHeight = 40;

    /// <summary>
    /// The override speeds are written first, and the fixed-position and spline flags are cleared
    /// last.
    /// </summary>
    public override void Trigger()
    {
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedPosition, _overrideMaxSpeedPosition, this);
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, _overrideMaxSpeedHeight, this);

        Singleton<CameraMovement>.Instance.OverrideTargetHeight(-1f);

        // The spline reference is cleared along with the flag, so neither one is left pointing at
        // an old path.
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, false, this);
        Singleton<CameraPollingStation>.Instance.SplineToFollow = null;
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFollowingSpline, false, this);
    }
}
