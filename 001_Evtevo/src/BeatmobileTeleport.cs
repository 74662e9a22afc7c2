/*
 * Action that teleports the player to the target transform's position as read at the moment it
 * fires.
 */
using UnityEngine;

/// <summary>
/// Beatmoblie Trigger Action
/// </summary>
public class BeatmobileTeleport : Evtevo.TriggerSystem.Action {

	[SerializeField] private Transform _targetPosition;
    
	public override void Trigger()
	{
        PlayerInteractions.Instance.TeleportPlayer(_targetPosition.position);
	}
}
