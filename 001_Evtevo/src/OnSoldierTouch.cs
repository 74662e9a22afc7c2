using UnityEngine;
using Evtevo.TriggerSystem;


/// <summary>
/// OnSoldierTouch Trigger Script
/// </summary>
public class OnSoldierTouch : Trigger 
{
	/// <summary>
	/// Fires once for each soldier entering, passing that soldier.
	/// </summary>
	private void OnTriggerEnter(Collider other) 
	{
		SoldierManager sm = other.GetComponent<SoldierManager>();
	
		// check whether we hit a soldier
		if(sm != null) 
		{	
			Run(new SoldierEventData(sm));
		}
	}
}
