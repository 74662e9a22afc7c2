/*
 * Starts a camera shake whose strength over time follows the configured curve.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class CameraShake : Action
{
    [SerializeField]
    private AnimationCurve _shakeStrengthOverTime;

    public override void Trigger()
    {
        Singleton<CameraMovement>.Instance.Shake(_shakeStrengthOverTime);
    }
}
