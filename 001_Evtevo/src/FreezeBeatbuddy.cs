/*
 * Freezes the player, optionally with colliders turned off, through PlayerInteractions.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FreezeBeatbuddy : Action
{
    [SerializeField]
    private bool _collidersOff = true;

    public override void Trigger()
    {
        // The -1f argument is passed unchanged to PlayerInteractions.
        PlayerInteractions.Instance.FreezePlayer(gameObject, true, -1f, _collidersOff);
    }
}
