/*
 * A state that, when entered, switches its Bassdrum straight back to Idle. That nested ChangeState
 * call exits this state again immediately.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BassdrumBounce : IState {
	[SerializeField]
	public AnimationCurve forceMagnitude;
	Bassdrum bassdrumObject;
	// Use this for initialization
	public BassdrumBounce(Bassdrum bassdrumObject){
		this.bassdrumObject = bassdrumObject;
		}
	public void Enter(){
		bassdrumObject.ChangeState (bassdrumObject.Idle);
	}
	public void Execute(){

	}
	public void Exit(){

	}
}
