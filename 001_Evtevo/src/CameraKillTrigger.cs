/*
 * Turns the camera kill trigger edges on or off on the shared CameraKillTriggerAdjustments
 * singleton.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class CameraKillTrigger : Action
{
    [SerializeField]
    private bool _enableBottom = false;
    [SerializeField]
    private bool _enableTop = false;
    [SerializeField]
    private bool _enableLeft = false;
    [SerializeField]
    private bool _enableRight = false;

    public override void Trigger()
    {
       // The arguments go in top, bottom, left, right order, not in the order the fields are
       // declared.
       Singleton<CameraKillTriggerAdjustments>.Instance.EnableTrigger(_enableTop, _enableBottom, _enableLeft, _enableRight);
    }
}
