/*
 * Trigger sphere that pushes the player away from its centre with a curve-shaped, time-dependent
 * force when something enters it.
 */
using UnityEngine;

public class BassdrumForce : MonoBehaviour
{
	public AnimationCurve _force;

	// Use this for initialization
	void Start () 
	{
		gameObject.layer = LayerMask.NameToLayer ("PlayerTrigger");
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnTriggerEnter (Collider other) 
	{
		// Points from this object toward the player and is normalized, so only the curve sets the
		// strength.
		Vector3 direction = PlayerInteractions.Instance.Player.transform.position - transform.position;
		direction = direction.normalized;

		PlayerInteractions.Instance.AddTimeDependentForce(gameObject, direction, _force);
	}

	void OnDrawGizmos () 
	{
		SphereCollider sc = collider as SphereCollider;
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(this.transform.position, sc.radius);
	}
}
