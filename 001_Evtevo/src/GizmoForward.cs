using UnityEngine;

/// <summary>
/// Shows a 5-unit red ray along the object's forward axis.
/// </summary>
public class GizmoForward : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position,transform.forward * 5);
	}
}
