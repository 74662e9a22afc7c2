/*
 * Fires once when a collider with a marine manager enters, passing that manager as event data.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnMarineTouch : Trigger {
	private void OnTriggerEnter(Collider other) {
		MarineManager marine = other.GetComponent<MarineManager>();
		if (marine != null) {
			Run(new MarineEventData(marine));
		}
	}
}
