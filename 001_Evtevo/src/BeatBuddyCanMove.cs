/*
 * Action that passes the serialized _canMove flag to PlayerInteractions.RespondToInputForces, with
 * timeInactive set to -1.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatBuddyInputCombination Action")]
public class BeatBuddyCanMove : Evtevo.TriggerSystem.Action {
    [SerializeField] private bool _canMove;

    public override void Trigger()
    {
		PlayerInteractions.Instance.RespondToInputForces(_canMove, timeInactive:-1);
    }
}
