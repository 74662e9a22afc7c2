/*
 * Trigger base that gives subclasses the current player object from the player interactions.
 */
using UnityEngine;

public abstract class TriggerPlayer : Evtevo.TriggerSystem.Trigger {
	protected GameObject Player {
		get { return PlayerInteractions.Instance.Player; }
	}
}
