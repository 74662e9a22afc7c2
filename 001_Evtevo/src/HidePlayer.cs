/*
 * Forces the player to drop any pickup, then freezes and hides or reveals the player according to
 * _hide, naming this object as the source.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class HidePlayer : Action
{
    [SerializeField] private bool _hide;
    
    public override void Trigger()
    {
        PlayerInteractions.Instance.DropPickupForced();
        PlayerInteractions.Instance.FreezePlayer(gameObject, _hide);
        PlayerInteractions.Instance.HidePlayer(_hide);
    }
}
