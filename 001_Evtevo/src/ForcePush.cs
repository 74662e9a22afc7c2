/*
 * Applies physics to the attached Rigidbody on request: a scaled continuous force, an explosion
 * force from a point, or a jump that sets velocity outright.
 */
using UnityEngine;

public class ForcePush : MonoBehaviour
{
	
	// Use this for initialization
    private void Start ()
    {
	    if (!rigidbody)
	    {
		    Debug.LogError("No rigidbody on Force Push Game Object", gameObject);
		}
	}

    public void AddConstantForce(Vector3 directon, float magnitude)
    {
        rigidbody.AddForce(directon * magnitude);
    }

    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius = 1f)
    {
        Debug.Log(explosionForce);
        rigidbody.AddExplosionForce(explosionForce, explosionPosition, explosionRadius);
    }

    public void AddJumpVelocity(Vector3 direction, float magnitude)
    {
        if (rigidbody.isKinematic)
        {
            return;
        }
        // Replaces the current velocity rather than adding to it, so earlier motion is discarded.
        rigidbody.velocity = direction * magnitude;
    }
}
