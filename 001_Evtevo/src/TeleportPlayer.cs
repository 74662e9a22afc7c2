/*
 * Moves the player and the camera object to the target's x and z while each keeps its own current
 * height.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class TeleportPlayer : Action
{
    [SerializeField] private Transform _targetPosition;

    public override void Trigger()
    {
        PlayerInteractions.Instance.TeleportPlayer(new Vector3(_targetPosition.position.x, PlayerInteractions.Instance.Player.transform.position.y, _targetPosition.position.z));
        // The camera's transform is moved on its own, separately from the player teleport.
        HSMCameraStateZero.Instance.transform.position = new Vector3(_targetPosition.position.x, HSMCameraStateZero.Instance.transform.position.y, _targetPosition.position.z);
    }
}
