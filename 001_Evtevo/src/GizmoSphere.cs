/*
 * Marks its object in the editor with a yellow gizmo sphere, and lets callers destroy the whole
 * object.
 */
using UnityEngine;

public class GizmoSphere : MonoBehaviour {

	public void Destroy(){
		Destroy (this.gameObject);
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.5f);
	}
}
