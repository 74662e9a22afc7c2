using UnityEngine;

public class GameStartedOnce : MonoBehaviour
{
    	// Use this for initialization
    private void Start () {
	// Only ever set to true here. Nothing in this class resets it.
	GameSettings.GameStartedOnce = true;
	}
}
