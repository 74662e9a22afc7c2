/*
 * Action that calls PlayerInteractions.SetBullet with true and itself as the source.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatBuddyBullet Action")]
public class BeatBuddyBullet : Evtevo.TriggerSystem.Action
{
    public override void Trigger()
    {
        PlayerInteractions.Instance.SetBullet(true, this);
    }
}
