using UnityEngine;

public class TestPlayerVehicle : MonoBehaviour {

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Pushes the attached Rigidbody, which must be present on this GameObject.
    /// </summary>
    public void ApplyForces(Vector3 force)
    {
        this.rigidbody.AddForce(force);
    }
}
