using UnityEngine;

/// <summary>
/// Draws the radius of the SphereCollider on this object.
/// </summary>
public class TriggerStateMachineTest : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrawGizmos(){
		Gizmos.DrawWireSphere(transform.position , GetComponent<SphereCollider>().radius);
	}



}
