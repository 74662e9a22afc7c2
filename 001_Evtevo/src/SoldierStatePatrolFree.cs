/*
 * IState component that only logs on enter, execute and exit. Instance returns this component
 * itself, not _instance.
 */
using UnityEngine;

public class SoldierStatePatrolFree : MonoBehaviour, IState {
	private SoldierStatePatrolFree _instance = null;

	public SoldierStatePatrolFree Instance{
		get{ 
			return this;
		}
	}
	
	public void Enter(){
		Debug.Log("Enter Patrol Free");
	}
	public void Execute() {
		Debug.Log("Execute Patrol Free");
	}
	public void Exit(){
		Debug.Log("Exit Patrol Free");
	}
}
