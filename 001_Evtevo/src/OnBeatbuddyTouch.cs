/*
 * Fires when the player interactions' Beatbuddy object enters this trigger, with an optional blue
 * gizmo of the collider bounds.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnBeatbuddyTouch : Trigger {
	[SerializeField]
	private bool _showDebug = false;

	private void OnTriggerEnter(Collider other) {
		if (other.gameObject == PlayerInteractions.Instance.Beatbuddy) {
			Run();
		}
	}

	private void OnDrawGizmos() {
		if (_showDebug) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(transform.position, collider.bounds.size);
		}
	}
}
