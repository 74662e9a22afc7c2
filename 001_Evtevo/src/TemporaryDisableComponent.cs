/*
 * An action that disables the chosen component and then re-enables it through DelayExec after the
 * configured delay, which is 1 by default.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class TemporaryDisableComponent : Action
{
    [SerializeField] private MonoBehaviour _component;
    [SerializeField] private float _delayBeforeReactivate = 1f;

    public override void Trigger()
    {
        _component.enabled = false;
        this.DelayExec(_delayBeforeReactivate, () => _component.enabled = true);
    }
}
