/*
 * Sets a collider's enabled flag from a ToggleType setting.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ColliderActivator : Action
{
    [SerializeField]
    private Collider _colliderToAffect;

    [SerializeField]
    private ToggleType _state;

    private void Start()
    {
    }

    public override void Trigger()
    {
        if (_colliderToAffect != null)
        {
            // The new value comes from ToggleUtility, which is given the setting and the
            // collider's current state.
            _colliderToAffect.enabled = ToggleUtility.GetState(_state, _colliderToAffect.enabled);
        }
    }
}
