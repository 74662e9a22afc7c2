/*
 * Records a GameObject and every descendant together with the layer each had when captured,
 * optionally moving them all to a hidden layer. Later calls can either put the saved layers back
 * or apply the hidden layer again. CachedGameObjectHolder pairs one object with its saved layer.
 * CachedGameObject keeps one holder for the root and a flat list for all descendants, which
 * AddChildren fills recursively.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CachedGameObjectHolder
{
    public GameObject SceneObject;
    public int Layer;

    public CachedGameObjectHolder(GameObject sceneObject, int layer)
    {
        SceneObject = sceneObject;
        Layer = layer;
    }
}

[Serializable]
public class CachedGameObject
{
    [SerializeField] private readonly CachedGameObjectHolder _cachedGameObjectHolder;

    [SerializeField] private List<CachedGameObjectHolder> _children;

    public CachedGameObject(GameObject gameObjectToCache, bool hide, int hiddenLayer)
    {
        // The layer is read here, before the hide below, so Hide(false, ...) later restores the
        // pre-hide layer rather than hiddenLayer.
        _cachedGameObjectHolder = new CachedGameObjectHolder(gameObjectToCache, gameObjectToCache.layer);

        if (hide)
        {
            CachedGameObjectHolder.SceneObject.layer = hiddenLayer;
        }

        _children = new List<CachedGameObjectHolder>();
        AddChildren(CachedGameObjectHolder.SceneObject.transform, hide, hiddenLayer);
    }

    public CachedGameObjectHolder CachedGameObjectHolder
    {
        get { return _cachedGameObjectHolder; }
    }

    /// <summary>
    /// Walks the hierarchy depth-first in pre-order, so a root with children A (which has child A1)
    /// and B gives the list order A, A1, B.
    /// </summary>
    private void AddChildren(Transform transform, bool hide, int hiddenLayer)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            var holder = new CachedGameObjectHolder(child, child.layer);

            if (hide)
            {
                child.layer = hiddenLayer;
            }

            _children.Add(holder);
            AddChildren(child.transform, hide, hiddenLayer);
        }
    }

    /// <summary>
    /// With hide false, each object gets back the layer saved at capture. Entries whose object is
    /// null are skipped rather than throwing.
    /// </summary>
    public void Hide(bool hide, int hiddenLayer)
    {
        if (CachedGameObjectHolder.SceneObject != null)
        {
            CachedGameObjectHolder.SceneObject.layer = hide ? hiddenLayer : CachedGameObjectHolder.Layer;
        }

        if (_children == null) return;

        foreach (var cachedGameObjectHolder in _children)
        {
            if (cachedGameObjectHolder == null || cachedGameObjectHolder.SceneObject == null) continue;
            cachedGameObjectHolder.SceneObject.layer = hide ? hiddenLayer : cachedGameObjectHolder.Layer;
        }
    }
}
