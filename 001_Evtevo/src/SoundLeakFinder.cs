using UnityEngine;

public class SoundLeakFinder : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Every 60th frame, logs how many active AudioSources exist in the loaded scenes.
	    if( Time.frameCount % 60 == 0 ) {

			AudioSource[] audioSources = ( FindObjectsOfType( typeof( AudioSource ) ) as AudioSource[] );
			Debug.Log( audioSources.Length );
		
		}
	}
}
