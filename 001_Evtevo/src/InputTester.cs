using UnityEngine;

public class InputTester : MonoBehaviour {
	WiiUInputDevice device = new WiiUInputDevice();
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		// Logs the result every frame.
		Debug.Log(device.IsPrimaryActionButtonUp());
	}
}
