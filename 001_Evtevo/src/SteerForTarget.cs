/*
 * Seeks the current position of a target transform on each calculation. Without a target, it
 * removes itself in Awake and throws.
 */
using UnityEngine;

public class SteerForTarget : Steering
{

	public Transform Target;


	private void Awake()
	{
        if (Target == null)
        {   
            Destroy(this);
            throw new System.Exception("SteerForTarget need a target transform. Dying.");
        }
    }

    protected override Vector3 CalculateForce()
    {
        return this.Vehicle.GetSeekVector(Target.position);
    }

}
