using UnityEngine;

public class gameobjectcounter : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// FindObjectsOfTypeAll also counts inactive and asset objects; this runs once at start.
		Debug.Log(FindObjectsOfTypeAll(typeof(GameObject)).Length);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
