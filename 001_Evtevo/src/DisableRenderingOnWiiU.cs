using UnityEngine;

/// <summary>
/// Start is empty, so this component changes nothing at runtime.
/// </summary>
public class DisableRenderingOnWiiU : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}
}
