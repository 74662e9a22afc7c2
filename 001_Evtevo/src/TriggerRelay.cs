/*
 * Forwards this object's physics trigger enter and exit callbacks as events, passing the other
 * collider. Nothing happens when no handler is subscribed.
 */
using System;
using UnityEngine;

public class TriggerRelay : MonoBehaviour {
	public event Action<Collider> TriggerEnter;
	public event Action<Collider> TriggerExit;

	private void OnTriggerEnter(Collider other) {
		Action<Collider> handler = TriggerEnter;
		if(handler != null) {
			handler(other);
		}
	}

	private void OnTriggerExit(Collider other) {
		Action<Collider> handler = TriggerExit;
		if(handler != null) {
			handler(other);
		}
	}
}
