/*
 * Keeps a list of captured objects together with their descendants' layers. While
 * HideCachedObjects is set, they can sit on a hidden layer, and this component later restores them
 * or marks them for combining. Every capture goes through CachedGameObject, and every re-capture
 * first restores the old layers. If that restore were skipped, the hidden layer would be saved as
 * the "original". ApplyToChachedGameObjects adds a CombineMeshMarker to each cached root, restores
 * its layers and empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineMeshMarkerCache : MonoBehaviour
{
    [SerializeField]
    [HideInInspector] public bool HideCachedObjects = false;

    [SerializeField]
    [HideInInspector] private int _hiddenLayer = 28;

    [SerializeField]
    private List<CachedGameObject> _cachedObjects;


    /// <summary>
    /// An object already cached as a root is replaced in place by a fresh snapshot, so it is never
    /// listed twice. This also picks up children added since the last capture. Any other object is
    /// appended.
    /// </summary>
    public void CacheGameObject(GameObject go)
    {
        if (go == null) return;
        if (_cachedObjects == null) _cachedObjects = new List<CachedGameObject>();

        CachedGameObject newCachedObject = null;
        for (int i = 0; i < _cachedObjects.Count; i++)
        {
            CachedGameObject cachedGo = _cachedObjects[i];

            if (cachedGo == null || cachedGo.CachedGameObjectHolder.SceneObject == null)
                continue;

            if (cachedGo.CachedGameObjectHolder.SceneObject == go)
            {
                if (HideCachedObjects)
                {
                    cachedGo.Hide(false, _hiddenLayer); // We restore the layer back so we cache the right one
                }

                _cachedObjects[i] = new CachedGameObject(go, HideCachedObjects, _hiddenLayer);
                newCachedObject = _cachedObjects[i];
                Debug.Log("Updated alreay cached object " + go.name);
                break;
            }
        }

        // Still null means no existing entry had this root, so a new one is added.
        if (newCachedObject == null)
        {
            _cachedObjects.Add(new CachedGameObject(go, HideCachedObjects, _hiddenLayer));
            Debug.Log("Cached " + go.name);
        }
    }

    /// <summary>
    /// The markers stay on the objects, but the cache itself is empty afterwards.
    /// </summary>
    public void ApplyToChachedGameObjects()
    {
        if (_cachedObjects == null) return;
        foreach (CachedGameObject cachedGo in _cachedObjects)
        {
            if (cachedGo == null) continue;
            if (cachedGo.CachedGameObjectHolder.SceneObject != null &&
                cachedGo.CachedGameObjectHolder.SceneObject.GetComponent<CombineMeshMarker>() == null)
                cachedGo.CachedGameObjectHolder.SceneObject.AddComponent<CombineMeshMarker>();
            // Layers are restored before the clear; once the list is cleared, nothing records what
            // the hidden objects' layers were.
            cachedGo.Hide(false, _hiddenLayer);
        }

        Debug.Log("Applied CombineMeshMarkers to cached objects");
        _cachedObjects.Clear();
    }

    /// <summary>
    /// When unhiding, each entry's saved layers are restored in place. When hiding, each entry is
    /// rebuilt with hide set, which records the current layers and then moves the objects to the
    /// hidden layer.
    /// </summary>
    public void SetHideCachedObjects(bool hide)
    {
        HideCachedObjects = hide;
        if (_cachedObjects == null) return;
        _cachedObjects.RemoveAll(item => item == null);
        for (int i = 0; i < _cachedObjects.Count; i++)
        {
            if (_cachedObjects[i] == null || _cachedObjects[i].CachedGameObjectHolder.SceneObject == null) continue;
            if (!hide) _cachedObjects[i].Hide(false, _hiddenLayer);
            else
                _cachedObjects[i] = new CachedGameObject(_cachedObjects[i].CachedGameObjectHolder.SceneObject, true,
                    _hiddenLayer);
        }

        Debug.Log((hide ? "Hiding" : "Unhiding") + " cached objects");
    }

    /// <summary>
    /// Each entry is restored and then captured again, which picks up hierarchy changes and
    /// reapplies the current HideCachedObjects setting.
    /// </summary>
    public void UpdateCachedObjects()
    {
        _cachedObjects.RemoveAll(item => item == null);
        for (int i = 0; i < _cachedObjects.Count; i++)
        {
            if (_cachedObjects[i] == null || _cachedObjects[i].CachedGameObjectHolder.SceneObject == null) continue;
            _cachedObjects[i].Hide(false, _hiddenLayer);

            _cachedObjects[i] = new CachedGameObject(_cachedObjects[i].CachedGameObjectHolder.SceneObject,
                HideCachedObjects, _hiddenLayer);
        }

        Debug.Log("Updated Cached Objects");
    }

    /// <summary>
    /// Finds the first entry whose root is go, puts its layers back and drops it. Nothing happens
    /// if go is not cached.
    /// </summary>
    public void RemoveCachedObject(GameObject go)
    {
        if (_cachedObjects == null || go == null) return;

        bool foundIt = false;

        int index = 0;
        for (; index < _cachedObjects.Count; index++)
        {
            CachedGameObject cachedGo = _cachedObjects[index];
            if (cachedGo == null || cachedGo.CachedGameObjectHolder.SceneObject == null)
                continue;

            if (cachedGo.CachedGameObjectHolder.SceneObject == go)
            {
                foundIt = true;
                break;
            }
        }

        if (!foundIt) return;

        // The loop stopped at the match, so index still points at it here.
        _cachedObjects[index].Hide(false, _hiddenLayer);

        Debug.Log("Removed " + _cachedObjects[index].CachedGameObjectHolder.SceneObject.name + " from object cache");
        _cachedObjects.RemoveAt(index);
    }
}
