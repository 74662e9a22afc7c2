/*
 * Collects a set of renderers and, on Trigger, hands their materials to
 * GameObjectColorTransitionManager in one call, together with the configured colour, duration,
 * priority and block time. The set starts as the inspector list and can be widened by the children
 * of _scanParentObject and by the Beatbuddy's skinned mesh renderer. It is built after a short
 * random delay in Start, and rebuilt on each player switch when _useBeatbuddy is set. Unless
 * _setGeneralMaterialColor is on, each renderer first gets its own material instances, cached in
 * _materialsDict, and only those are passed on. Otherwise the shared materials are used, so the
 * colour reaches every object that uses them.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UpdateableHandling;

using Action = Evtevo.TriggerSystem.Action;

public class GameObjectColorTransition : Action {
    [SerializeField]
    private bool _useBeatbuddy;

    [SerializeField]
    private Renderer[] _renderers;

    [SerializeField]
    [InspectorComment( "if this is set all renderers in the children of this object will be used.", 0.8f, 0.8f, 0.8f )]
    private GameObject _scanParentObject;

    [SerializeField]
    [InspectorComment( "Use this with care! this will change the color of the material itself, these changes will be permanent!!", 1f, 0.7f, 0.7f )]
    private bool _setGeneralMaterialColor;

    [SerializeField]
    private Color _color;

    [SerializeField]
    private float _transitionTime;

    [SerializeField]
    [InspectorComment( "A transition with a priority that is the same or higher than anohter currently running transition will override the running one.", 0.8f, 0.8f, 0.8f )]
    private int _priority;

    [SerializeField]
    [InspectorComment( "Once the transition has finished it will 'block' other transitions with a lower priority for this amount of time.", 0.8f, 0.8f, 0.8f )]
    private float _blockTime;

    [SerializeField]
    private GameObject _onFinished;

    /// <summary>
    /// Copy of the inspector list taken in Start. Every rebuild starts from it, so scanned and
    /// Beatbuddy renderers do not pile up over repeated rebuilds.
    /// </summary>
    private List<Renderer> _originalRenderes;

    private MaterialDestroy[] _materialDestroys;

    /// <summary>
    /// Per-renderer material instances made by TakeOwnMaterials. With per-renderer colouring,
    /// Trigger passes on only the renderers that have an entry here.
    /// </summary>
    private Dictionary<Renderer, Material[]> _materialsDict = new Dictionary<Renderer, Material[]>();

    private static Dictionary<Material, Color> _originalColors = new Dictionary<Material, Color>();

    private void Start() {
        _originalRenderes = new List<Renderer>( _renderers );

        // Until this delayed setup runs, _materialsDict is empty, so a Trigger in that window
        // sends nothing unless _setGeneralMaterialColor is set.
        this.DelayExec(
                       Random.Range( 0.05f, 0.2f ),
                       () => {
                           if( _useBeatbuddy ) {
                               if( PlayerInteractions.Instance.State == PlayerState.Beatbuddy ) {
                                   GetBBRenderer();
                               }
                           }

                           if( _scanParentObject != null ) {
                               List<Renderer> renderes = new List<Renderer>( _originalRenderes );
                               // Scanned children are added to the inspector list; a renderer
                               // in both places is kept once.
                               renderes.AddRange( _scanParentObject.GetComponentsInChildren<Renderer>() );
                               _renderers = renderes.Distinct().ToArray();
                           }

                           if( _renderers == null || _renderers.Length == 0 ) {
                               return;
                           }

                           if( !_setGeneralMaterialColor ) {
                               foreach( Renderer renderer in _renderers ) {
                                   if( renderer == null ) {
                                       continue;
                                   }

                                   TakeOwnMaterials( renderer );
                               }
                           }
                       }
               );

        // The same _useBeatbuddy check guards the removal in OnDestroy, which keeps subscribe and
        // unsubscribe paired.
        if( _useBeatbuddy ) {
            PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
        }
    }

    private void OnDestroy() {
        if( _useBeatbuddy ) {
            PlayerInteractions.Instance.PlayerSwitched -= InstanceOnPlayerSwitched;
        }
    }

    public override void Trigger() {
        // activeInHierarchy is false whenever activeSelf is, so this check in effect requires the
        // object to be active in the hierarchy.
        if( !gameObject.activeSelf || !gameObject.activeInHierarchy ) {
            return;
        }

        List<Material> materials = new List<Material>();

        for( var index = 0; index < _renderers.Length; index++ ) {
            Renderer renderer = _renderers[index];

            if( renderer == null ) {
                continue;
            }

            // Renderers that no camera currently sees are left out of this transition.
            if( !renderer.isVisible ) {
                continue;
            }

            if( !_setGeneralMaterialColor ) {
                if( !_materialsDict.ContainsKey( renderer ) ) {
                    continue;
                }

                Material[] rendererMaterials = _materialsDict[renderer];

                foreach( Material rendererMaterial in rendererMaterials ) {
                    materials.Add( rendererMaterial );
                }
            }
            else {
                foreach( Material rendererMaterial in renderer.sharedMaterials ) {
                    // Several renderers can share one material, so a shared material is added only
                    // once. Per-renderer instances are unique and need no such check.
                    if( !materials.Contains( rendererMaterial ) ) {
                        materials.Add( rendererMaterial );
                    }
                }
            }
        }

        if( materials.Count > 0 ) {
            GameObjectColorTransitionManager.Instance.StatrColorTransitionMultiple( materials, _transitionTime, _color, _priority, _blockTime, _onFinished );
        }
    }

    /// <summary>
    /// When the player switches, the Beatbuddy renderer is taken again on top of the original list
    /// and any renderers found by the parent scan.
    /// </summary>
    private void InstanceOnPlayerSwitched() {
        GetBBRenderer();
    }

    private void GetBBRenderer() {
        if( HSMBBAnimationStateZero.Instance == null ) {
            Debug.LogError( "Beatbuddy not found!", gameObject );
        }

        List<Renderer> renderes = new List<Renderer>( _originalRenderes );

        // Only the first SkinnedMeshRenderer under the Beatbuddy is used, and inactive ones are
        // included in the search.
        var renderer = HSMBBAnimationStateZero.Instance.GetComponentsInChildren<SkinnedMeshRenderer>( true )[0];

        if( renderer != null ) {
            renderes.Add( renderer );

            if( !_setGeneralMaterialColor ) {
                TakeOwnMaterials( renderer );
            }
        }
        else {
            Debug.LogError( "Could not find BeatBuddy Renderer!", gameObject );
        }

        if( _scanParentObject != null ) {
            renderes.AddRange( _scanParentObject.GetComponentsInChildren<Renderer>() );
        }

        // Distinct keeps a single entry when the scan finds a renderer that is also listed or is
        // the Beatbuddy's.
        _renderers = renderes.Distinct().ToArray();
    }

    /// <summary>
    /// Reading renderer.materials gives this renderer its own material instances, so the colour
    /// change does not reach other objects that share the material. A renderer that appears twice,
    /// for example when it is both listed and found by the scan, is set up only once.
    /// </summary>
    private void TakeOwnMaterials( Renderer renderer ) {
        if( _materialsDict.ContainsKey( renderer ) ) {
            return;
        }

        var materials = renderer.materials;

        _materialsDict.Add( renderer, materials );

        // MaterialDestroy components are added, one per new instance, only when the renderer has
        // fewer of them than it has materials. For example, with two materials and none present,
        // two are added.
        if( renderer.GetComponents<MaterialDestroy>().Length < materials.Length ) {
            foreach( Material material in materials ) {
                renderer.gameObject.AddComponent<MaterialDestroy>().MaterialToDestroy = material;
            }
        }
    }

    private void OnApplicationQuit() {
    }
}
