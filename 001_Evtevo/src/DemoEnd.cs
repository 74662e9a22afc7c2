/*
 * Trigger-system action whose Trigger override is empty.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DemoEnd : Action
{
    public override void Trigger()
    {
    }
}
