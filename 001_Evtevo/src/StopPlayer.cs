/*
 * Trigger action that asks the PlayerInteractions singleton to stop the player.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class StopPlayer : Action
{
    public override void Trigger()
    {
        PlayerInteractions.Instance.StopPlayer();
    }
}
