/*
 * Trigger action that moves the camera to a transform's position, both through CameraMovement and
 * directly on its transform.
 */
using UnityEngine;

public class SetCameraPosition : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    private Transform
        _position;

    public override void Trigger()
    {
        Singleton<CameraMovement>.Instance.SetPosition(_position.position);
        Singleton<CameraMovement>.Instance.transform.position = _position.position;
    }
}
