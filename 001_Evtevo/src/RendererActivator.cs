/*
 * When triggered, sets the renderer's enabled flag to the state ToggleUtility derives from the
 * toggle type and the current flag.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class RendererActivator : Action 
{
    [SerializeField]
    private Renderer _renderer;
    [SerializeField]
    private ToggleType _state;

    public override void Trigger()
    {
        _renderer.enabled = ToggleUtility.GetState(_state, _renderer.enabled);
    }
}
