/*
 * Removes this component itself, not its GameObject, as soon as it wakes.
 */
using UnityEngine;

[System.Serializable]
public class WiiUIngameScreenSwitch : MonoBehaviour {
	void Awake() 
	{
        Destroy(this);
    }
}
