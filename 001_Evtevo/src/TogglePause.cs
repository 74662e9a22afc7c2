/*
 * A trigger-system action that toggles the game's pause state through PauseManager.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class TogglePause : Action
{
	public override void Trigger()
	{
		PauseManager.Instance.TogglePause();
	}
}
