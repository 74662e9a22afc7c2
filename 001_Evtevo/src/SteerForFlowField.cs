/*
 * Keeps only the strongest force offered through SetForce between calculations, then applies it
 * once and starts again from nothing.
 */
using UnityEngine;

public class SteerForFlowField : Steering
{
    private Vector3 _forceDirection;

    private float _forceMagnitude;

    public void SetForce(Vector3 direction, float magnitude)
    {
        // Weaker or equal offers are dropped; offering magnitudes 2 then 1 keeps 2.
        if (magnitude > _forceMagnitude)
        {
            _forceDirection = direction;
            _forceMagnitude = magnitude;
        }
    }

    protected override Vector3 CalculateForce()
    {
        var contribution = _forceDirection * _forceMagnitude;

        // Resetting here means later offers in the next frame compete against zero.
        _forceMagnitude = 0;

        return contribution;
    }
}
