/*
 * Action that starts EvtevoUtility.ColorTransition.LerpAmbientLight as a coroutine, from the
 * current ambient color to the serialized color over _transitionTime seconds.
 */
using UnityEngine;

public class AmbientLightTransition : Evtevo.TriggerSystem.Action {
    [SerializeField] private Color _ambientLightColor;
    [SerializeField] private float _transitionTime = 1f;

    public override void Trigger()
    {
        StartCoroutine(EvtevoUtility.ColorTransition.LerpAmbientLight(RenderSettings.ambientLight, _ambientLightColor, _transitionTime));
    }
}
