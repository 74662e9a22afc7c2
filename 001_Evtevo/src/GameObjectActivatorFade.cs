/*
 * Fades the renderers under a list of GameObjects and switches those objects' active state around
 * the fade, using the inherited fade fields and callbacks. Start gathers every renderer under the
 * objects once. Each Trigger narrows that set to renderers whose alpha is not yet at _toAlpha and
 * works out each object's target state with ToggleUtility. Objects turning on are activated at
 * once; objects turning off wait for OnFinished, which is registered as _onFinished. In INVERSE
 * mode OnFinished swaps _fromAlpha and _toAlpha, so successive triggers alternate direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class GameObjectActivatorFade : FadeBase {
    [SerializeField]
    [InspectorComment( "Don't use this script anymore! Use GameObjectActivatorFadeSingle instead!!!", 1f, 0.5f, 0.5f, true )]
    private bool _dummy;

    [SerializeField]
    [InspectorComment( "Set Objects to Activate/Fade here, ignore the Renderes field above!", 0.5f, 1f, 0.5f )]
    private GameObject[] _objects;

    [SerializeField]
    private float _fadeTime = 1f;

    [SerializeField]
    private ToggleType _state;

    private List<Renderer> _originalRenderers;

    /// <summary>
    /// Target active state per listed object. Start seeds it with false, Trigger rewrites it, and
    /// OnFinished reads it to decide which objects still need switching off.
    /// </summary>
    private Dictionary<GameObject, bool> _targetState = new Dictionary<GameObject, bool>();

    public override void Update() {
        if( _objects == null || _objects.Length == 0 ) {
            return;
        }

        base.Update();
    }

    private void Start() {
        foreach( GameObject gameObject in _objects ) {
            // Dictionary.Add requires each listed object to appear only once in _objects.
            _targetState.Add( gameObject, false );
        }

        List<Renderer> renderers = new List<Renderer>();

        foreach( GameObject gameObject in _objects ) {
            if( gameObject != null ) {
                // Passing true includes inactive children, so objects that start hidden still have
                // their renderers faded in later.
                renderers.AddRange( gameObject.GetComponentsInChildren<Renderer>( true ) );
            }
        }

        _originalRenderers = renderers;
        _renderers = renderers.ToArray();
    }

    public override void Trigger( EventData data = null ) {
        if( _objects == null || _objects.Length == 0 ) {
            return;
        }

        List<Renderer> renderers = new List<Renderer>();

        foreach( Renderer renderer in _originalRenderers ) {
            if( renderer != null ) {
                if( renderer != null ) {
                    if( renderer.material != null ) {
                        if( renderer.material.HasProperty( "_Color" ) ) {
                            // Renderers already at the target alpha are dropped. For example, with
                            // _toAlpha 0, a renderer whose alpha is 0 is neither reset nor faded.
                            if( Math.Abs( renderer.material.color.a - _toAlpha ) > float.Epsilon ) {
                                renderers.Add( renderer );
                            }
                        }
                    }
                }
            }
        }

        if( renderers.Count == 0 ) {
            return;
        }

        _renderers = renderers.ToArray();

        // The alphas are snapped to _fromAlpha only when no fade is running; otherwise the alphas
        // reached so far are kept.
        if( !_inProgress ) {
            foreach( Renderer renderer in _renderers ) {
                renderer.material.color = new Color( renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, _fromAlpha );
            }
        }

        bool didAtLeastOneAction = false;

        foreach( GameObject o in _objects ) {
            _targetState[ o ] = ToggleUtility.GetState( _state, o.activeSelf );

            if( _targetState[ o ] == o.activeSelf ) {
                continue;
            }

            didAtLeastOneAction = true;

            // Activate the show the object immediately if we are fading on and hide it, once the fading has finished
            if( _targetState[ o ] ) {
                DoAction( o );
            }
        }

        // A trigger with no object changing state still goes through while a fade is in progress.
        if( !didAtLeastOneAction && !_inProgress ) {
            return;
        }

        _onFinished = OnFinished;

        Abort();

        base.Trigger( data );
    }

    protected override float GetFadeTime() {
        return _fadeTime;
    }

    private void OnFinished() {
        foreach( GameObject gameObject in _objects ) {
            if( !_targetState[ gameObject ] ) {
                DoAction( gameObject );
            }
        }

        _onFinished = null;

        // Swapping reverses the next fade: if this one ran from 1 to 0, the next runs from 0 to 1.
        if( _state == ToggleType.INVERSE ) {
            UnityUtils.Swap( ref _fromAlpha, ref _toAlpha );
        }
    }

    private void DoAction( GameObject o ) {
        o.SetActive( ToggleUtility.GetState( _state, o.activeSelf ) );
    }
}
