using UnityEngine;

/// <summary>
/// State machine owner; Update runs the current state every frame.
/// </summary>
public class Bassdrum : MonoBehaviour {
	[HideInInspector]
	public IState CurrentState;
	[HideInInspector]
	public IState PreviousState;
	public BassdrumIdle Idle;
	public BassdrumBounce Bounce;
	[HideInInspector]
	public bool beatbuddyInRange;
	// Use this for initialization

	void Start () {
		// Only Bounce is built in code. Idle comes from serialization and is the first state.
		Bounce = new BassdrumBounce (this);
		CurrentState = Idle;
	}
	
	// Update is called once per frame
	void Update () {
		CurrentState.Execute ();
	}
	public void ChangeState(IState newState){
		// ChangeState calls Exit on the old state, so CurrentState must not be null here.
		PreviousState = CurrentState;

		CurrentState.Exit ();

		CurrentState = newState;

		CurrentState.Enter ();
	}

	public void RevertToPreviousState(){
		ChangeState (PreviousState);
	}

}
