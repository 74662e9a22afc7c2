/*
 * Serializable tuning values for carrying: an anchor offset, angle limits, and lerp and velocity
 * factors.
 */
using System;
using UnityEngine;

[Serializable]
public class CarryVars
{
    public Vector3 Anchor = new Vector3(0.2f, 0f, 0.6f);
    public int IdleAngle = 15;
    public int MaxVelocityAngle = 70;
    public float PaddleRotationLerpFactor = 0.2f;
    public float RotationLerpFactor = 0.04f;
    public float VelocityAngleFactor = 1f;
}
