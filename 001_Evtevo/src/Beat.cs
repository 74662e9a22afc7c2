using UnityEngine;

public class Beat : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Calls BeatMethod at once and then every half second, which is two beats per second.
        InvokeRepeating("BeatMethod", 0, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void BeatMethod()
    {
        // DontRequireReceiver keeps the message from raising an error when no component on this
        // object handles Beat.
        SendMessage("Beat", SendMessageOptions.DontRequireReceiver);
    }
}
