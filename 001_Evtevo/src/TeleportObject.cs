/*
 * A trigger-system action that moves one object to a target transform's world position. It can
 * also copy the target's world rotation and make the target its parent.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class TeleportObject : Action
{
    [SerializeField] private GameObject _objectToTeleport;
    [SerializeField] private Transform _targetPosition;
    [SerializeField] private bool _useTargetRotation = false;
    [SerializeField] private bool _reparentToTarget = false;

    public override void Trigger()
    {
        _objectToTeleport.transform.position = _targetPosition.position;

        if(_useTargetRotation)
            _objectToTeleport.transform.rotation = _targetPosition.rotation;
        

        // Reparenting comes after the move, and assigning parent keeps the world position, so the
        // object stays exactly on the target.
        if(_reparentToTarget)
            _objectToTeleport.transform.parent = _targetPosition;
    }
}
