/*
 * On trigger, asks PlayerInteractions to unfreeze the player, passing this GameObject.
 */
using UnityEngine;

public class UnFreezeBeatbuddy : Evtevo.TriggerSystem.Action
{
    public override void Trigger()
    {
        PlayerInteractions.Instance.FreezePlayer(gameObject, false, -1f, true);
    }
}
