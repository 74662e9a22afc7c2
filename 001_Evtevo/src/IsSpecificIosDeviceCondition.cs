/*
 * Condition whose Evaluate returns false regardless of the serialized iPhone generation list.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsSpecificIosDeviceCondition : Condition
{
    [SerializeField]
    private iPhoneGeneration[] _devices;
    
    public override bool Evaluate()
    {
        return false;
    }
}
