using UnityEngine;

/// <summary>
/// Holds an IState reference on a GameObject; Start and Update do nothing.
/// </summary>
public class StateVariable : MonoBehaviour {
    [SerializeField]
    public IState state;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
