/*
 * Tracks the pending edits to one lightmap area in the editor: behaviours queued to join or leave
 * its THLightmap, a visibility flag and the combined bounds of the area's objects. AddObject and
 * RemoveObject update the two queues, return a status code and keep the bounds current, moving
 * objects between the visible and invisible layers while the area is hidden. GetObjectsForBaking
 * applies the queues to the lightmap, or to a new one when none exists yet, and returns the
 * objects to bake, or null if nothing needs baking. THLightmapSceneData supplies editor tags,
 * layers and the scene name, and is notified when areas are created, deleted or change visibility.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class THLightmapArea : ScriptableObject
{
    [SerializeField]
    private List<UnityEngine.MonoBehaviour> _objectsToAddToLightmap;
    [SerializeField]
    private List<UnityEngine.MonoBehaviour> _objectsToRemoveFromLightmap;
    [SerializeField]
    private bool _isVisible = true;
    /// <summary>
    /// Set when the recomputed bounds differ from the lightmap's ScreenBounds, so a bake is needed
    /// even with empty queues; cleared by GetObjectsForBaking.
    /// </summary>
    [SerializeField]
    private bool _lightmapRectChanged;
    [SerializeField]
    private Bounds _bounds;
    [SerializeField]
    private THLightmap _lightmap;
    [SerializeField]
    private int _editorTag;

    public bool IsDirty
    {
        // Because && binds tighter than ||, this is true when either queue is non-empty or the
        // rectangle changed.
        get { return ObjectsToAddToLightmap != null && ObjectsToAddToLightmap.Count > 0 || ObjectsToRemoveFromLightmap != null && ObjectsToRemoveFromLightmap.Count > 0 || _lightmapRectChanged; }
    }

    public int EditorTag
    {
        get { return _editorTag; }
        set { _editorTag = value; }
    }

    public THLightmap Lightmap
    {
        get { return _lightmap; }
        set { _lightmap = value; }
    }

    public List<MonoBehaviour> ObjectsToAddToLightmap
    {
        get { return _objectsToAddToLightmap; }
    }

    public List<MonoBehaviour> ObjectsToRemoveFromLightmap
    {
        get { return _objectsToRemoveFromLightmap; }
    }

    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            _isVisible = value;
        }
    }

    /// <summary>
    /// Creates the queues that AddObject, RemoveObject and the bounds code read, so it must run
    /// before them, then registers the area with the scene data under the active editor tag.
    /// </summary>
    public void Init()
    {
        _objectsToAddToLightmap = new List<UnityEngine.MonoBehaviour>();
        _objectsToRemoveFromLightmap = new List<UnityEngine.MonoBehaviour>();
        _lightmapRectChanged = false;
        _bounds = new Bounds(Vector3.zero, Vector3.zero);
        _lightmap = null;
        _editorTag = THLightmapSceneData.Instance.ActiveEditorTag;
        THLightmapSceneData.Instance.OnLightmapAreaCreate(this);
    }

    /// <summary>
    /// Deleting the lightmap also destroys its texture and materials before the scene data drops
    /// this area.
    /// </summary>
    public void Delete()
    {
        if (Lightmap != null)
        {
            Lightmap.Delete();
        }

        THLightmapSceneData.Instance.OnLightmapAreaDelete(this);
    }

    public void UpateObjectsOnLightmap()
    {
        if (_lightmap == null) return;

        _lightmap.UpdateLightmappedObjects();
    }

    /// <summary>
    /// Returns 0 when the behaviour is queued or kept, 1 when it does not implement ILightmappable,
    /// 2 when it already has a lightmap and 3 when it is already queued for adding. A behaviour
    /// queued for removal is checked first, so it is simply dequeued and stays on its lightmap.
    /// </summary>
    public int AddObject(MonoBehaviour behaviour)
    {
        var lightmappableObject = behaviour as ILightmappable;

        if (lightmappableObject == null)
        {
            return 1;
        }

        // If the behaviour is queued to be removed from lightmap, dequeue it from removal queue so it stays on the lightmap
        if (_objectsToRemoveFromLightmap.Contains(behaviour))
        {
            ObjectsToRemoveFromLightmap.Remove(behaviour);
            RecalculateBounds();
            // In a hidden area, objects that stay on or join it are moved to the invisible layer
            // to match the rest.
            if (!_isVisible)
            {
                behaviour.gameObject.layer = THLightmapSceneData.InvisibleLayer;
            }
            return 0;
        }

        var lm = lightmappableObject.GetLightmap();
        if (lm != null)
        {
            return 2;
        }

        if (ObjectsToAddToLightmap.Contains(behaviour))
        {
            return 3;
        }

        if (Lightmap != null && lightmappableObject.GetLightmap() == Lightmap)
        {
            return 4;
        }

        ObjectsToAddToLightmap.Add(behaviour);
        RecalculateBounds();

        if (!_isVisible)
        {
            behaviour.gameObject.layer = THLightmapSceneData.InvisibleLayer;
        }

        return 0;
    }

    /// <summary>
    /// Returns 0 when the behaviour is dequeued from additions or queued for removal, 1 when it
    /// does not implement ILightmappable and 4 when it is not on this area's lightmap. Leaving a
    /// hidden area returns the object to the visible layer.
    /// </summary>
    public int RemoveObject(MonoBehaviour behaviour)
    {
        var lightmappableObject = behaviour as ILightmappable;
        if (lightmappableObject == null)
        {
            return 1;
        }

        // Queue behaviour for removal from lightmap if it was queued for being added to lightmap
        // remove from queue
        if (ObjectsToAddToLightmap.Contains(behaviour))
        {
            ObjectsToAddToLightmap.Remove(behaviour);
            RecalculateBounds();
            if (!_isVisible)
            {
                behaviour.gameObject.layer = THLightmapSceneData.VisibleLayer;
            }
            return 0;
        }

        // If lightmap is not set or different lightmap, log object as not part of this lightmap
        if (lightmappableObject.GetLightmap() == null || lightmappableObject.GetLightmap() != Lightmap)
        {
            return 4;
        }

        // queue object for removal
        ObjectsToRemoveFromLightmap.Add(behaviour);
        RecalculateBounds();

        if (!_isVisible)
        {
            behaviour.gameObject.layer = THLightmapSceneData.VisibleLayer;
        }

        return 0;
    }

    /// <summary>
    /// Codes from every behaviour are summed, so 0 means all succeeded; a GameObject with one newly
    /// queued behaviour and one that is not lightmappable adds 1.
    /// </summary>
    public int AddObjects(GameObject[] objectsToAdd)
    {
        if (objectsToAdd == null)
        {
            return 1;
        }

        int retVal = 0;
        foreach (GameObject go in objectsToAdd)
        {
            MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                retVal += AddObject(behaviour);
            }
        }

        return retVal;
    }

    public int RemoveObjects(GameObject[] objectsToRemove)
    {
        if (objectsToRemove == null)
        {
            return 1;
        }

        int retVal = 0;
        foreach (GameObject go in objectsToRemove)
        {
            MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                retVal += RemoveObject(behaviour);
            }
        }

        return retVal;
    }

    /// <summary>
    /// Selection includes queued additions plus every live object on the lightmap, including those
    /// queued for removal, since they are still on it until baking.
    /// </summary>
    public UnityEngine.Object[] GetObjectsForSelection()
    {
        var retVal = new List<UnityEngine.Object>(_objectsToAddToLightmap.Select(o => (UnityEngine.Object)o.gameObject).ToList());
        
        if (_lightmap == null)
        { 
            return retVal.ToArray();
        }

        // Lightmapped entries whose object no longer exists are skipped, as in GetAllHandledObjects.
        retVal.AddRange(_lightmap.LightmappedObjects.Where(lo => lo.ObjectReference != null).Select(lo => (UnityEngine.Object)lo.ObjectReference.gameObject).ToList());
        return retVal.ToArray();
    }

    /// <summary>
    /// Layers are only changed when the flag actually flips, but the scene data is told on every
    /// call.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (visible != IsVisible)
        {
            IsVisible = visible;

            foreach (UnityEngine.MonoBehaviour behaviour in GetAllHandledObjects())
            {
                behaviour.gameObject.layer = IsVisible ? THLightmapSceneData.VisibleLayer : THLightmapSceneData.InvisibleLayer;
            }
        }

        THLightmapSceneData.Instance.OnLightmapAreaSetVisible(this);
    }

    #region private methods

    /// <summary>
    /// Live members of the lightmap plus queued additions; behaviours whose object was destroyed
    /// are excluded from the lightmap part.
    /// </summary>
    private List<UnityEngine.MonoBehaviour> GetAllHandledObjects()
    {
        var retVal = new List<UnityEngine.MonoBehaviour>(_objectsToAddToLightmap);

        if(_lightmap != null)
        {
            retVal.AddRange(_lightmap.LightmappedObjects.Where(lo => lo.ObjectReference != null).Select(lo => lo.ObjectReference));
        }

        return retVal;
    }

    /// <summary>
    /// Effective membership is the lightmap's current objects minus queued removals plus queued
    /// additions. With no objects the bounds stay empty and the change flag keeps its old value;
    /// otherwise the flag records whether the result differs from the lightmap's ScreenBounds.
    /// </summary>
    private void RecalculateBounds()
    {
        _bounds = new Bounds();
        var objects = new List<ILightmappable>();

        // initialise from original lightmappable list associated with lightmap, if it exists
        if (Lightmap != null)
        {
            objects.AddRange(Lightmap.GetLightmappedObjects());
        }

        // exclude objects to be removed from lightmap
        foreach (var removeObject in ObjectsToRemoveFromLightmap)
        {
            objects.Remove(removeObject as ILightmappable);
        }

        // include objects to be added to lightmap
        foreach (var addObject in ObjectsToAddToLightmap)
        {
            objects.Add(addObject as ILightmappable);
        }

        if(objects.Count == 0) return;

        _bounds = new Bounds(objects[0].GetBounds().center, objects[0].GetBounds().size);
        for (int i = 1; i < objects.Count; i++)
        {
            if (objects[i] == null) continue;
            _bounds.Encapsulate(objects[i].GetBounds());
        }

        if (_lightmap == null) return;

        if (_bounds != _lightmap.ScreenBounds)
        {
            _lightmapRectChanged = true;
        }
        if (_bounds == _lightmap.ScreenBounds)
        {
            _lightmapRectChanged = false;
        }
    }

    public Vector3[] GetSceneRectAsPoints(bool recalculate = false)
    {
        if (recalculate)
            RecalculateBounds();
        
        return BoundsToPoints(_bounds);
    }

    /// <summary>
    /// Returns a closed outline of five points on the y = 0 plane, or none when the width is zero.
    /// Bounds from (0,y,0) to (2,y,3) give (0,0,0), (0,0,3), (2,0,3), (2,0,0) and (0,0,0).
    /// </summary>
    public static Vector3[] BoundsToPoints(Bounds bounds)
    {
        var retVal = new List<Vector3>();

        // bounds not set
        if (bounds.size.x == 0) return retVal.ToArray();

        // draw a square basically from lower left to lower right upwards
        retVal.Add(new Vector3(bounds.min.x, 0, bounds.min.z));
        retVal.Add(new Vector3(bounds.min.x, 0, bounds.max.z));
        retVal.Add(new Vector3(bounds.max.x, 0, bounds.max.z));
        retVal.Add(new Vector3(bounds.max.x, 0, bounds.min.z));
        // and close it again
        retVal.Add(new Vector3(bounds.min.x, 0, bounds.min.z));

        return retVal.ToArray();
    }

    /// <summary>
    /// Joins the fixed lightmap folder with the current scene name using the platform path
    /// separator.
    /// </summary>
    public string GetLightmapAssetFolder()
    {
        return Path.Combine("Assets\\Data\\Lightmaps", THLightmapSceneData.Instance.SceneName);
    }

    /// <summary>
    /// With an existing lightmap, applies the queued removals and additions, clears both queues and
    /// the rect flag, and returns all lightmapped objects only if anything changed. Without one,
    /// returns the queued behaviours that have no lightmap yet, clearing the queue, or null if none
    /// remain.
    /// </summary>
    public List<ILightmappable> GetObjectsForBaking()
    {
        bool somethingChanged = false;

        if (Lightmap != null)
        {
            if (ObjectsToRemoveFromLightmap.Count > 0)
            {
                somethingChanged = Lightmap.RemoveLightmappableObjects(ObjectsToRemoveFromLightmap);
                ObjectsToRemoveFromLightmap.Clear();
            }

            if (ObjectsToAddToLightmap.Count > 0)
            {
                // The call comes before || so additions are applied even when removals already
                // changed something.
                somethingChanged = Lightmap.AddLightmappableObjects(ObjectsToAddToLightmap) || somethingChanged;
                ObjectsToAddToLightmap.Clear();
            }

            somethingChanged = somethingChanged || _lightmapRectChanged;
            _lightmapRectChanged = false;

            return somethingChanged ? Lightmap.GetLightmappedObjects() : null;
        }

        var localList = new List<UnityEngine.MonoBehaviour>(ObjectsToAddToLightmap);
        foreach (var behaviour in localList)
        {
            var lightmappableObject = (ILightmappable)behaviour;
            // Behaviours that picked up another lightmap while queued are dropped from the queue
            // instead of being baked here.
            if (lightmappableObject.GetLightmap() == null) continue;

            ObjectsToAddToLightmap.Remove(behaviour);
        }

        if (ObjectsToAddToLightmap.Count > 0)
        {
            var retVal = new List<UnityEngine.MonoBehaviour>(ObjectsToAddToLightmap);
            ObjectsToAddToLightmap.Clear();
            return new List<ILightmappable>(retVal.OfType<ILightmappable>());
        }

        return null;
    }

    #endregion
}
