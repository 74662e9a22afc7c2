using UnityEngine;

public class UpdateDebug : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Logs this object's position every frame.
		Debug.Log(this.transform.position);
	}
}
