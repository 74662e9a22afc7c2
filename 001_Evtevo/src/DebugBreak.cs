/*
 * Trigger-system action that pauses the Unity editor when fired.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DebugBreak : Action
{
    public override void Trigger()
    {
        Debug.Break();
    }
}
