/*
 * Condition that mirrors the static InputDeviceManager.IsTouch flag.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsTouch : Condition
{
    
    public override bool Evaluate()
    {
        if(InputDeviceManager.IsTouch)
        {
            return true;
        }
        return false;
    }
}
