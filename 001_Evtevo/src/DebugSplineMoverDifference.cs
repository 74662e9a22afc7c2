/*
 * Logs every frame how far apart two spline movers are in normalized total position. It logs an
 * error whenever their effective speeds, Speed plus AddonSpeed, differ by more than float.Epsilon.
 */
using UnityEngine;
using System;

public class DebugSplineMoverDifference : MonoBehaviour
{
    [SerializeField] private MiveRix.SplineMover _splineMover1;
    [SerializeField] private MiveRix.SplineMover _splineMover2;
    
    private void Update()
    {
        Debug.Log(_splineMover1.GetPosNormalizedTotal() - _splineMover2.GetPosNormalizedTotal());
        
        if (Math.Abs((_splineMover1.Speed + _splineMover1.AddonSpeed) -
                    (_splineMover2.Speed + _splineMover2.AddonSpeed)) > float.Epsilon)
        {
            Debug.LogError("Q!!!!!");
        }
    }
    
}
