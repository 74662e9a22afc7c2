/*
 * Action that sets isTrigger on each collider in a serialized array: ColliderToTrigger turns them
 * into triggers, the other mode turns them back into solid colliders, and an empty array changes
 * nothing.
 */
using UnityEngine;

public class ActionTriggerCollider : Evtevo.TriggerSystem.Action {
    private enum TriggerColliderEnum
    {
        TriggerToCollider,
        ColliderToTrigger
    }

    [SerializeField] private TriggerColliderEnum _action;
    [SerializeField] private Collider[] _colliders;

    public override void Trigger()
    {
        if (_action == TriggerColliderEnum.ColliderToTrigger)
        {
            foreach (Collider col in _colliders)
                col.isTrigger = true;
        }
        else
        {
            foreach (Collider col in _colliders)
                col.isTrigger = false;
        }
    }
}
