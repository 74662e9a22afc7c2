using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evtevo.TriggerSystem;
using UnityEngine;
using Action = System.Action;

/// <summary>
/// A section of the level that is streamed in as an additive scene and streamed out by destroying
/// its root. Trigger zones drive both.
/// </summary>
public class DynLevelPart : MonoBehaviour
{
    /// <summary>
    /// These static events fire for every part, not for one instance.
    /// </summary>
    public static event Action LevelPartLoading;

    public static event Action LevelPartLoadedFinished;

    public static event Action LevelPartUnloading;

    [SerializeField]
    [InspectorReadOnly]
    private int[] _containedSaveObjectIds;

    [SerializeField]
    private string _levelPartRootObjectName;

    [SerializeField]
    private GameObject _levelPartRootObject;

    [SerializeField]
    private bool _startLoaded = false;

    [SerializeField]
    private bool _alwaysDrawGizmos;

    [SerializeField, HideInInspector]
    private Bounds _bounds;

    /// <summary>
    /// These lists are kept only for drawing gizmos.
    /// </summary>
    private readonly List<Collider> _loadPartTrigger = new List<Collider>();

    private readonly List<Collider> _unloadPartTrigger = new List<Collider>();

    [SerializeField]
    private DynLevelPart _graphicsPartBelongingTo;
    [SerializeField]
    private bool _isGraphicLevelpart = false;

    private bool _loading;

    public Bounds Bounds
    {
        get
        {
            return _bounds;
        }
    }

    public int[] ContainedSaveObjectIds
    {
        get
        {
            return _containedSaveObjectIds;
        }
        set
        {
            _containedSaveObjectIds = value;
        }
    }

    public DynLevelPart GraphicsPartBelongingTo
    {
        get
        {
            return _graphicsPartBelongingTo;
        }
    }

    public bool IsGraphicLevelpart
    {
        get
        {
            return _isGraphicLevelpart;
        }
    }

    public GameObject LevelPartRootObject
    {
        get
        {
            return _levelPartRootObject;
        }
    }

    public string LevelPartRootObjectName
    {
        get
        {
            return _levelPartRootObjectName;
        }
        set
        {
            _levelPartRootObjectName = value;
        }
    }

    public bool StartLoaded
    {
        get
        {
            return _startLoaded;
        }
    }

    private void OnDrawGizmosSelected()
    {
        DrawGizmos();
    }

    private void OnDrawGizmos()
    {
        if (_alwaysDrawGizmos)
        {
            DrawGizmos();
        }
    }

    private void Start()
    {
        if (_levelPartRootObject != null)
        {
            _levelPartRootObjectName = _levelPartRootObject.name;
        }

        // The manager tracks the part only after this registration. Before then it cannot take
        // part in LoadOnlyThoseParts.
        DynLevelPartManager.Register(this);
    }

    public void TryLoad(Action finishedFunc)
    {
        // _loading stops a second load from starting before the first one finishes. A declined
        // call never calls finishedFunc.
        if (_levelPartRootObject == null && !_loading)
        {
            OnLevelPartLoading();

            _loading = true;
            Debug.Log(string.Format("Loading level part '{0}'", _levelPartRootObjectName));
            StartCoroutine(DoLoad(finishedFunc));
        }
        else
        {
            Debug.Log(string.Format("Level part '{0}' already loaded!", _levelPartRootObjectName));
        }
    }

    public void TryUnload(bool forceRealUnload = false, bool dontSave = false)
    {
        // A part that is still loading cannot be unloaded. The request is ignored and is not
        // queued.
        if (_levelPartRootObject != null && !_loading)
        {
            OnLevelPartUnloading();
            
            if (!dontSave)
            {
                // Contained objects are saved and marked inactive before the root is destroyed, so
                // their state is captured while it still exists.
                foreach (var containedSaveObjectId in _containedSaveObjectIds)
                {
                    SaveManager.ForceSaveAndMarkInactive(containedSaveObjectId);
                }
            }

            // Forced saves for these ids stay ignored until the next DoLoad unignores them.
            SaveManager.IgnoreForceSaveTemporary(_containedSaveObjectIds);
            
            
            Destroy(_levelPartRootObject);
            _levelPartRootObject = null;
        }
        else
        {
            Debug.Log(string.Format("Level part '{0}' already unloaded", _levelPartRootObjectName));
        }
    }

    public void RegisterTriggerForwarder(DynLevelPartTriggerForwarder dynLevelPartTriggerForwarder, 
        GameObject triggerOnLoaded)
    {
        if (dynLevelPartTriggerForwarder.IsLoad)
        {
            _loadPartTrigger.Add(dynLevelPartTriggerForwarder.collider);

            if (triggerOnLoaded != null)
            {
                // When a load trigger has a target object, that object is triggered only after the
                // load finishes.
                dynLevelPartTriggerForwarder.ExecuteOnEnter += () => TryLoad(() => TriggerOnLoaded(triggerOnLoaded));
            }
            else
            {
                dynLevelPartTriggerForwarder.ExecuteOnEnter += () => TryLoad(null);
            }
        }
        else
        {

            _unloadPartTrigger.Add(dynLevelPartTriggerForwarder.collider);
            dynLevelPartTriggerForwarder.ExecuteOnEnter += () => TryUnload();
        }
    }

    private static void OnLevelPartLoadedFinished()
    {
        Action action = LevelPartLoadedFinished;
        if (action != null)
        {
            action();
        }
    }

    private void TriggerOnLoaded(GameObject triggerOnLoaded)
    {
        triggerOnLoaded.Trigger(this);
    }

    private static void OnLevelPartLoading()
    {
        Action action = LevelPartLoading;
        if (action != null)
        {
            action();
        }
    }

    private static void OnLevelPartUnloading()
    {
        Action action = LevelPartUnloading;
        if (action != null)
        {
            action();
        }
    }

    private IEnumerator DoLoad(Action finishedFunc)
    {
        // The scene name must equal the root object's name. Start copies it from the assigned root
        // when there is one.
        var operation = Application.LoadLevelAdditiveAsync(_levelPartRootObjectName);

        yield return operation;

        // The loaded root is found by the LevelPart tag and an exact name match. If neither
        // matches, the root stays null and the part still counts as unloaded.
        _levelPartRootObject = GameObject.FindGameObjectsWithTag("LevelPart").FirstOrDefault(o => o.name == _levelPartRootObjectName);

        SaveManager.UnignoreForceSaveTemporary(_containedSaveObjectIds);
        
        // This is cleared before the callbacks, so they can call TryLoad or TryUnload again.
        _loading = false;

        OnLevelPartLoadedFinished();

        if (finishedFunc != null)
        {
            finishedFunc();
        }
    }

    private void DrawGizmos()
    {
        // Bounds are only recalculated while the root is present and active. Otherwise the cached,
        // serialized bounds are drawn.
        if (LevelPartRootObject != null || _bounds.size != Vector3.zero)
        {
            if (LevelPartRootObject != null && _levelPartRootObject.activeSelf && _levelPartRootObject.activeInHierarchy)
            {
                _bounds = new Bounds();


                Renderer[] renderers = LevelPartRootObject.GetComponentsInChildren<Renderer>();

                bool first = true;

                foreach (var renderer in renderers)
                {
                    // The first renderer seeds the bounds. This keeps the default box at the
                    // origin out of the union.
                    if (first)
                    {
                        _bounds = renderer.bounds;
                    }
                    else
                    {
                        _bounds.Encapsulate(renderer.bounds);
                    }
                    first = false;
                }
            }

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(_bounds.center, _bounds.size);
        }

        Gizmos.color = Color.green;

        foreach (var collider in _loadPartTrigger)
        {
            if (collider != null)
            {
                Gizmos.matrix = collider.transform.localToWorldMatrix;
                Gizmos.DrawCube(Vector3.zero, Vector3.one);
            }
        }

        Gizmos.color = Color.red;

        foreach (var collider in _unloadPartTrigger)
        {
            if (collider != null)
            {
                Gizmos.matrix = collider.transform.localToWorldMatrix;
                Gizmos.DrawCube(Vector3.zero, Vector3.one);
            }
        }

        // The matrix is reset so that later gizmo drawing is not left in a trigger's space.
        Gizmos.matrix = Matrix4x4.identity;
    }
}
