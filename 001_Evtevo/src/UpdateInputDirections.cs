using Evtevo.TriggerSystem;
using UnityEngine;
using Action = Evtevo.TriggerSystem.Action;

/// <summary>
/// A trigger-system action that recalculates the input-to-view matrix when it is triggered.
/// </summary>
[ExecuteInEditMode]
public class UpdateInputDirections : Action
{
    [SerializeField]
    private Camera _cameraToUse;

    private void Start()
    {
        if (_cameraToUse == null)
        {
            _cameraToUse = Camera.main;
        }
    }

    public override void Trigger()
    {
        // The static call always uses Camera.main, not _cameraToUse.
        InputDeviceManager.UpdateInputDirections();
    }
}
