/*
 * Action whose Trigger override is empty, so firing it performs no work.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatbuddyReflector Action")]
public class BeatBuddyReflector : Evtevo.TriggerSystem.Action {
    [SerializeField] private AnimationCurve _force;

    public override void Trigger()
    {
	}
}
