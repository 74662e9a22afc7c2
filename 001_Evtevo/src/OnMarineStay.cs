/*
 * Fires every physics step while a collider with a marine manager stays inside, passing that
 * manager as event data.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnMarineStay : Trigger {
	private void OnTriggerStay(Collider other) {
		MarineManager marine = other.GetComponent<MarineManager>();
		if (marine != null) {
			Run(new MarineEventData(marine));
		}
	}
}
