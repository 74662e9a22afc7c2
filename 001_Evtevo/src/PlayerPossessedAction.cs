/*
 * Switches the player into or out of a possessed state when triggered. Reset clears the possessed
 * flag in the polling values, restores the input device and clears the possession. Both possessed
 * modes set the flag, send the player toward the target's position with the chosen alignment and
 * switch to the possessed input device. The two possessed modes differ only in the last argument
 * to SetPossessedDestination, which is true for the navmesh mode.
 */
using System;
using Evtevo.TriggerSystem;
using UnityEngine;
using Action = Evtevo.TriggerSystem.Action;

public class PlayerPossessedAction : Action 
{
	private enum PlayerPossessedActionType
	{
		Reset,
		Possessed,
		PossessedNavmesh
	}
	
	[SerializeField]
	private PlayerPossessedActionType _type;
	[SerializeField]
	private BeatbuddyPossessedAlignment _alignment;
	[SerializeField]
	private Transform _target;
	
	public override void Trigger()
	{
		switch (_type)
		{
			case PlayerPossessedActionType.Reset:
				Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed, false, this);
				PlayerInteractions.Instance.RevertInputDevice();
				PlayerInteractions.Instance.ResetPossessed();
				break;

			case PlayerPossessedActionType.Possessed:
				// Without a target the flag and input device are left unchanged.
				if (_target == null)
				{
					Debug.LogError("Target null", gameObject);
					return;
				}
				
				Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed, true, this);
				PlayerInteractions.Instance.SetPossessedDestination(_target.position, _alignment, false);
				PlayerInteractions.Instance.ChangeToInputDevicePossessed();
				break;
			
			case PlayerPossessedActionType.PossessedNavmesh:
				if (_target == null)
				{
					Debug.LogError("Target null", gameObject);
					return;
				}
				
				Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed, true, this);
				PlayerInteractions.Instance.SetPossessedDestination(_target.position, _alignment, true);
				PlayerInteractions.Instance.ChangeToInputDevicePossessed();
				break;
		}
	}
}
