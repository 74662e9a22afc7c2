using System;
using UnityEngine;

[Serializable]
public class BeatmobileMovmentData
{
    /// <summary>
    /// Both curves are evaluated with the seconds since the last beat.
    /// </summary>
    public AnimationCurve InputForceMultiplier; // Input multiplier based on the amount of time passed from the last beat
    public AnimationCurve DragForceMagnitude;
}
