/*
 * Fires when the player interactions' Beatmobile object enters this trigger, with an optional blue
 * gizmo of the collider bounds.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnBeatmobileTouch : Trigger {
	[SerializeField]
	private bool _showDebug = false;

	private void OnTriggerEnter(Collider other) {
		if (other.gameObject == PlayerInteractions.Instance.Beatmobile) {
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
