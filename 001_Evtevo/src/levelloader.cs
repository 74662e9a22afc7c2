using UnityEngine;

public class levelloader : MonoBehaviour {

	public int level = 1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Three seconds after this scene loads, loads the scene at build index level.
		if( Time.timeSinceLevelLoad > 3f )
		{
			Application.LoadLevel(level);
		}
	}
}
