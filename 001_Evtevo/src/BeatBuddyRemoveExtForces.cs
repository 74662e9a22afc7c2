/*
 * Action that calls PlayerInteractions.RemoveExternalForces when fired.
 */
using UnityEngine;

public class BeatBuddyRemoveExtForces : Evtevo.TriggerSystem.Action {
    public override void Trigger()
    {
        PlayerInteractions.Instance.RemoveExternalForces();
    }
}
