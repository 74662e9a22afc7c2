using Evtevo.TriggerSystem;
using UnityEngine;

public class OnSoldierStay : Trigger {

	/// <summary>
	/// Fires every physics step for each soldier inside, passing that soldier.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		SoldierManager sm = other.GetComponent<SoldierManager>();

		// check whether we hit a soldier
		if(sm != null) 
		{
			Run(new SoldierEventData(sm));
		}
	}
}
