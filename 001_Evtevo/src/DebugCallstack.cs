/*
 * Trigger-system action whose Trigger does nothing when fired.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DebugCallstack : Action
{
    public override void Trigger()
    {
    }
}
