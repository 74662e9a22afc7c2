/*
 * A fade that collects its renderers from a parent's whole hierarchy and ignores the inspector
 * list.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FadeStaticParent : FadeBase
{
    [SerializeField, InspectorComment("Ignore the Renderers above, just Drag&Drop a Gameobject in here, Renderers will befound in all children.", 0.8f, 0.8f, 0.8f)]
	private Transform _parent;
    [SerializeField]
    private float _fadeTime = 1;

    /// <summary>
    /// The true argument includes inactive children. Triggers that arrive before Start still use
    /// the inspector list.
    /// </summary>
    private void Start()
    {
        _renderers = _parent.GetComponentsInChildren<Renderer>(true);
    }

    /// <summary>
    /// Returns the inspector value.
    /// </summary>
    protected override float GetFadeTime()
    {
        return _fadeTime;
    }
}
