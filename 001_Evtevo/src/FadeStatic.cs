/*
 * A fade whose duration is set in the inspector.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FadeStatic : FadeBase
{
    [SerializeField]
    private float _fadeTime = 1;

    /// <summary>
    /// Returns the inspector value.
    /// </summary>
    protected override float GetFadeTime()
    {
        return _fadeTime;
    }
}
