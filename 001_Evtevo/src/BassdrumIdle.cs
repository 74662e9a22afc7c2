using UnityEngine;

/// <summary>
/// Idle state whose Enter, Execute and Exit do nothing.
/// </summary>
[System.Serializable]
public class BassdrumIdle : IState {
	
	// Use this for initialization
	public BassdrumIdle(){
	}
	public void Enter(){
	}
	public void Execute(){
	}
	public void Exit(){
	}
}
