/*
 * Trigger action that zeroes the addon speed of the referenced SplineMoverAddonSpeed component.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SplineMoverAddonSpeedStop : Action
{
    [SerializeField]
    private SplineMoverAddonSpeed _addonSpeedScriptToStop;

    public override void Trigger()
    {
        _addonSpeedScriptToStop.Stop();
    }
}
