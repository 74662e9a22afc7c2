/*
 * Box trigger that asks PlayerInteractions to apply a constant force vector on every physics step
 * something stays inside it, and draws its box as a gizmo.
 */
using UnityEngine;

public class ConstForce : MonoBehaviour
{
    [SerializeField] Vector3 _constForce;
	
	// Use this for initialization
	void Start () 
	{
		gameObject.layer = LayerMask.NameToLayer ("PlayerTrigger");
	}
	
	void OnTriggerStay (Collider other) 
	{
		PlayerInteractions.Instance.AddConstantForce (gameObject, _constForce);
	}
	
	void OnTriggerExit(Collider other) 
	{
	}
	
	void OnDrawGizmos() 
	{
		BoxCollider bc = collider as BoxCollider;
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(this.transform.position, bc.size);
	}
}
