/*
 * Serializable settings for directed bubbles: the spline to follow, the object triggered at its
 * end, the lifetime in snare beats, and a cooldown between allowed damage.
 */
using System;
using Invert.Data;
using MiveRix;
using UnityEngine;

[Serializable]
[ReferenceCheckable]
public class DirectedBubbleEmitter : BubbleEmitter
{
    [SerializeField] public BezierCurve SplinePath;
    [SerializeField] public  GameObject OnSplineEnd;
    [SerializeField]
    public float StopDamageDuration;
    [SerializeField] public int SnareBeatsToLive = 4;

    private double _lastDamage;

    public float GetBubbleDuration()
    {
        // One snare beat spans two beats: 4 snare beats with a BeatTime of 0.5 give 4 s.
        return SnareBeatsToLive * 2 * AudioSequencer.Instance.BeatTime;
    }

    public override bool AllowDamage()
    {
        // Allows damage at most once per StopDamageDuration seconds and records the time only when
        // it is allowed.
        if (Time.time - _lastDamage > StopDamageDuration)
        {
            _lastDamage = Time.time;
            return true;
        }
        return false;
    }
}
