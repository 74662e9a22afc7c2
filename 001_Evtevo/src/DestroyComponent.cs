/*
 * Action that removes a chosen component after _delay seconds when _delay is positive, and
 * otherwise at the end of the current frame, as Unity's Destroy does.
 */
using Evtevo.TriggerSystem;
using UnityEngine;



public class DestroyComponent : Action
{
    [SerializeField] private Component _componentToDestroy;
    [SerializeField] private float _delay;
    
    public override void Trigger()
    {
        if (_delay > 0)
        {
            Destroy(_componentToDestroy, _delay);
        }
        else
        {
            Destroy(_componentToDestroy);
        }
    }
}
