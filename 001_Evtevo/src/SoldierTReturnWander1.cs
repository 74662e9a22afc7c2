/*
 * Fires once the soldier is within arriving distance of its return position.
 */
using UnityEngine;

public class SoldierTReturnWander1 : SoldierTransitionsBase 
{
	public override void Start()
	{
		base.Start();
	}
	
	public override bool IsTriggered()
	{	
		return Vector3.Distance(Manager.transform.position, Manager.ReturnPosition) < Manager.ArrivingDistanceReturn;
	}
}
