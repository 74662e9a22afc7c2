/*
 * A fade whose duration can come from the incoming event data.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FadeDynamic : FadeBase
{
    /// <summary>
    /// Starts at 1 second; a FloatData value replaces it, and the new value is kept for later
    /// triggers.
    /// </summary>
    private float _fadeTime = 1;

    public override void Trigger(EventData data = null)
    {
        // Other data types, or no data, keep the previous duration.
        var fadeData = data as FloatData;
        if (fadeData != null)
        {
            _fadeTime = fadeData.Value;
        }

        base.Trigger(data);
    }

    protected override float GetFadeTime()
    {
       return _fadeTime;
    }
}
