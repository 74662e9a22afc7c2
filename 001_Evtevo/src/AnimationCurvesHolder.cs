/*
 * Serializable pair of horizontal and vertical curves, each defaulting to a linear ramp from (0,0)
 * to (1,1).
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationCurvesHolder {

    public AnimationCurve Horizontal = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve Vertical = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
}
