/*
 * Fires the trigger on every frame while the component is enabled.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class OnUpdate : Trigger
{
    protected void Update()
    {
        Run();
    }
}
