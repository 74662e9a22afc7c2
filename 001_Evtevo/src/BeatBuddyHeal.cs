/*
 * Action that passes the serialized _health amount to PlayerInteractions.Heal, with true as its
 * second argument.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatBuddyHeal Action")]
public class BeatBuddyHeal : Evtevo.TriggerSystem.Action
{


    [SerializeField]
    private int _health;

    public override void Trigger()
    {
        PlayerInteractions.Instance.Heal(_health, true);
    }
}
