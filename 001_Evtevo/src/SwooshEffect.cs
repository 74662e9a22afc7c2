/*
 * Serializable effect settings: the GameObject carrying the effect plus forward, upper and depth
 * offsets.
 */
using System;
using UnityEngine;

[Serializable]
public class SwooshEffect
{
    public GameObject GameObjectWithEffect;

    // Topology Settings 
    public float FowardOffset;
    public float UpperOffset;
    public float Depth;
}
