/*
 * Holds a sphere's centre offset and radius for obstacle data. When the object is selected it
 * draws the sphere, with the centre taken relative to the object's position.
 */
using UnityEngine;

public class SphericalObstacleData : MonoBehaviour {
	
	[SerializeField]
	private Vector3 _center = Vector3.zero;
	[SerializeField]
	private float _radius = 1;


	public Vector3 Center {
		get {
			return _center;
		}
	}
	
	public float Radius {
		get {
			return _radius;
		}
	}



	void OnDrawGizmosSelected() {
		
		Gizmos.DrawWireSphere(this.transform.position + this.Center, this.Radius);
	}
}
