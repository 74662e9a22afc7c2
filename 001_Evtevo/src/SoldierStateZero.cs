/*
 * Root state that steps the state machine once per frame from Update.
 */
using UnityEngine;

public class SoldierStateZero : SoldierStateBase 
{
	private void Update ()
	{
		UpdateStateMachine();
	}
}
