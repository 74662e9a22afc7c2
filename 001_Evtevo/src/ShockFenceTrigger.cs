using UnityEngine;
using Evtevo.TriggerSystem;

/// <summary>
/// When triggered, sends each listed ShockFenceActivator a new event holding this object as caller,
/// plus the configured state and type.
/// </summary>
public class ShockFenceTrigger : Action
{
    [SerializeField]
    private ShockFenceActivator[] _shockFenceActivators;

    [SerializeField]
    private ShockFenceState _state;

    [SerializeField]
    private ShockFenceType _type;

    public override void Trigger()
    {
        foreach (ShockFenceActivator activator in _shockFenceActivators)
        {
            activator.Trigger(new ShockFenceEventData{Caller = gameObject, State = _state, Type =  _type});
        }
    }
}
