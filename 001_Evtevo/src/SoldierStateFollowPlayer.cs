/*
 * IState component that only logs on enter, execute and exit. Instance returns this component
 * itself, not _instance.
 */
using UnityEngine;

public class SoldierStateFollowPlayer : MonoBehaviour, IState {
	private SoldierStateFollowPlayer _instance = null;
	
	public SoldierStateFollowPlayer Instance{
		get{ 
			return this;
		}
	}
	
	public void Enter(){
		Debug.Log("Enter Follow Player");
	}
	public void Execute(){
		Debug.Log("Execute Follow Player");
	}
	public void Exit(){
		Debug.Log("Exit Follow Player");
	}
}
