using UnityEngine;

/// <summary>
/// Empty singleton; its Start and Update do nothing.
/// </summary>
public class TestPressButton : Singleton<TestPressButton> {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
