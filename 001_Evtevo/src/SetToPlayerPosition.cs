/*
 * Trigger action that moves a chosen transform to the player's current world position, read from
 * PlayerInteractions.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SetToPlayerPosition : Action
{
    [SerializeField]
    private Transform
        _objectToMove;

    public override void Trigger()
    {
        _objectToMove.transform.position = PlayerInteractions.Instance.Player.transform.position;
    }
}
