/*
 * Seeks a fixed point. A point left at the origin by Awake becomes the object's own starting
 * position, so the origin itself can't be chosen as a target.
 */
using UnityEngine;

public class SteerForPoint : Steering
{
    public Vector3 TargetPoint;

    private void Awake()
    {
        if (TargetPoint == Vector3.zero)
        {
            TargetPoint = transform.position;
        }
    }

    protected override Vector3 CalculateForce()
    {
        return this.Vehicle.GetSeekVector(TargetPoint);
    }

}
