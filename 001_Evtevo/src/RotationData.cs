/*
 * Serializable data for one rotation: objects for its start and finish, a duration, and a signed
 * angle within ±360 degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class RotationData
{
    [SerializeField]
    public GameObject OnRotationStart;

    [SerializeField]
    public GameObject OnRotationFinished;

    [SerializeField]
    public float RotationTime;

    [Range(-360f, 360f)]
    public float DegreesToRotate;
}
