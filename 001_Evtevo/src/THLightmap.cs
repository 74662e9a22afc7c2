/*
 * Holds one baked lightmap as a serialized asset: its texture, the objects drawn with it, the
 * shaders they use and the materials it builds for them. CreateLightmap calls Init, which
 * registers each object, tells it about the lightmap and its shaders, then computes the
 * world-space rectangle the texture covers. Materials are shared per shader and texture pair in
 * _materials; each LightmappedObject records which one it uses as main and sub material. Whenever
 * a reference is replaced or a cleanup runs, materials no live object references are dropped from
 * the list and destroyed. Ids come from THLightmapSceneData so that objects can be matched to
 * entries after reordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class THLightmap : ScriptableObject
{
    /// <summary>
    /// Zero means no id has been assigned yet; OnEnable and Init rely on that.
    /// </summary>
    [SerializeField]
    private int _id; // the unique id that is set on all LightmapObjects for runtime. This cannot be a simple index, since these are getting re-ordered
    [SerializeField]
    private Texture2D _lightmapTexture;
    [SerializeField]
    private Bounds _screenBounds;
    [SerializeField]
    private THRect _screenRect;
    [SerializeField]
    private List<LightmappedObject> _lightmappedObjects;
    [SerializeField]
    private List<Material> _materials;
    [SerializeField]
    private Shader _mainShader;
    [SerializeField]
    private Shader _subShader;

    public Texture2D LightmapTexture
    {
        get { return _lightmapTexture; }
    }

    public THRect ScreenRect
    {
        get { return _screenRect; }
    }

    public Bounds ScreenBounds
    {
        get { return _screenBounds; }
    }

    public List<Material> Materials
    {
        get { return _materials; }
        set { _materials = value; }
    }

    public List<LightmappedObject> LightmappedObjects
    {
        get { return _lightmappedObjects; }
    }

    public Shader MainShader
    {
        get { return _mainShader; }
    }

    public Shader SubShader
    {
        get { return _subShader; }
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    /// <summary>
    /// Gives a lightmap that still has id zero a fresh scene-unique id and pushes it to every live
    /// object so the runtime side can match them; lightmaps that already have an id are left alone.
    /// </summary>
    private void OnEnable()
    {
        if (_id != 0) return;

        _id = THLightmapSceneData.Instance.UniqueLightmapId;
        foreach (var lightmappedObject in _lightmappedObjects)
        {
            // Null entries and entries whose behaviour was destroyed are skipped, because the
            // Unity equality check reports destroyed objects as null.
            if (lightmappedObject == null || lightmappedObject.ObjectReference == null) continue;
            ((ILightmappable)lightmappedObject.ObjectReference).SetLightmapId(_id);
        }
    }

    public static THLightmap CreateLightmap(Texture2D lightmapTexture, IEnumerable<ILightmappable> objectsToLightmap, Shader mainShader, Shader subShader, bool forceShaderOverride)
    {
        // Rejecting a null texture here means every created lightmap has a texture that the
        // materials can bind as _LightMap.
        if (lightmapTexture == null) throw new Exception("Cannot create Lightmap because of invalid lightmap texture");

        var newLightmap = CreateInstance<THLightmap>();
        newLightmap.Init(lightmapTexture, objectsToLightmap, mainShader, subShader, forceShaderOverride);
        return newLightmap;
    }

    /// <summary>
    /// Tells each registered object, including destroyed ones still listed, that the lightmap
    /// changed, then drops dead entries and unused materials.
    /// </summary>
    public void UpdateLightmappedObjects()
    {
        foreach (var go in GetLightmappedObjects())
        {
            go.OnLightmapUpdated(this);
        }
        Cleanup();
    }

    /// <summary>
    /// Recomputes the covered rectangle before notifying objects, so they read the new ScreenRect
    /// and ScreenBounds in OnLightmapAdded or OnLightmapUpdated.
    /// </summary>
    public void OnLightmapTextureUpdated()
    {
        _screenRect = RecalculateScreenRect();
        UpdateLightmappedObjects();
    }

    /// <summary>
    /// Registers behaviours that implement ILightmappable and are either unassigned or already on
    /// this lightmap; duplicates are ignored. Shaders are always forced here, unlike Init. Returns
    /// true if at least one entry was added.
    /// </summary>
    public bool AddLightmappableObjects(IEnumerable<MonoBehaviour> behaviours)
    {
        var changed = false;
        foreach (var behaviour in behaviours)
        {
            var lightmappableObject = behaviour as ILightmappable;
            if (lightmappableObject == null) continue;

            // A behaviour owned by another lightmap is skipped rather than moved.
            if (lightmappableObject.GetLightmap() != null && lightmappableObject.GetLightmap() != this)
                continue;

            var lightmappedObject = _lightmappedObjects.FirstOrDefault(lo => lo.ObjectReference == behaviour);
            if (lightmappedObject == null)
            {
                _lightmappedObjects.Add(new LightmappedObject(lightmappableObject));
                lightmappableObject.OnLightmapAdded(this, true);
                lightmappableObject.SetLightmapMainShader(_mainShader, true);
                lightmappableObject.SetLightmapSubShader(_subShader, true);
                changed = true;
            }
        }
        return changed;
    }

    /// <summary>
    /// Unregisters behaviours found in the list, notifying each before its entry is removed;
    /// returns true if any were removed. Behaviours not in the list are ignored.
    /// </summary>
    public bool RemoveLightmappableObjects(IEnumerable<MonoBehaviour> behaviours)
    {
        var changed = false;
        foreach (var behaviour in behaviours)
        {
            var lightmappedObject = _lightmappedObjects.FirstOrDefault(lo => lo.ObjectReference == behaviour);

            if (lightmappedObject != null)
            {
                ((ILightmappable)behaviour).OnLightmapRemoved(this);
                _lightmappedObjects.Remove(lightmappedObject);
                changed = true;
            }
        }
        return changed;
    }

    /// <summary>
    /// Detaches all objects first, while the lightmap and its materials still exist, then destroys
    /// the materials, the texture (allowed even as an asset) and this instance. Nothing on the
    /// instance should be used afterwards.
    /// </summary>
    public void Delete()
    {
        foreach (var lightmappedObject in GetLightmappedObjects())
        {
            ((ILightmappable)lightmappedObject).OnLightmapRemoved(this);
        }

        foreach (var mat in Materials)
        {
            DestroyImmediate(mat);
        }

        DestroyImmediate(_lightmapTexture, true);
        DestroyImmediate(this);
    }

    public bool IsObjectLightmappable(ILightmappable lightmappableObject)
    {
        var behaviour = lightmappableObject as MonoBehaviour;
        return behaviour != null;
    }

    /// <summary>
    /// Looks up the entry by reference to the behaviour; returns null for null input, for
    /// non-MonoBehaviour implementations and for objects not on this lightmap.
    /// </summary>
    public LightmappedObject GetLightmappedObject(ILightmappable lightmappableObject)
    {
        if (lightmappableObject == null) return null;

        var monoBehaviour = lightmappableObject as MonoBehaviour;
        if (monoBehaviour == null) return null;

        return _lightmappedObjects.FirstOrDefault(lightmappedObject => lightmappedObject.ObjectReference == monoBehaviour);
    }

    /// <summary>
    /// The list has one element per entry, in list order, and may contain nulls for destroyed
    /// behaviours.
    /// </summary>
    public List<ILightmappable> GetLightmappedObjects()
    {
        return _lightmappedObjects.Select(lo => lo.ObjectReference as ILightmappable).ToList();
    }

    /// <summary>
    /// Finds or builds the material for the shader and texture, then makes it the object's main
    /// material; the object's previous main material is destroyed if nothing else uses it. Returns
    /// null if the object is not registered or an argument is null.
    /// </summary>
    public Material GetMainMaterialForShaderAndTexture(ILightmappable lightmappableObject, Shader shader, Texture2D texture)
    {
        var lightmappedObject = GetLightmappedObject(lightmappableObject);
        if (lightmappedObject == null) return null;

        var matchingMaterial = GetMaterialForShaderAndTexture(lightmappableObject, shader, texture);
        if (matchingMaterial == null) return null;

        SetMainMaterial(lightmappedObject, matchingMaterial);

        return matchingMaterial;
    }

    public Material GetSubMaterialForShaderAndTexture(ILightmappable lightmappableObject, Shader shader, Texture2D texture)
    {
        var lightmappedObject = GetLightmappedObject(lightmappableObject);
        if (lightmappedObject == null) return null;

        var matchingMaterial = GetMaterialForShaderAndTexture(lightmappableObject, shader, texture);
        if (matchingMaterial == null) return null;

        SetSubMaterial(lightmappedObject, matchingMaterial);

        return matchingMaterial;
    }

    /// <summary>
    /// Materials are shared: any object asking for the same shader and main texture gets the same
    /// instance, so only one copy per pair exists in _materials.
    /// </summary>
    private Material GetMaterialForShaderAndTexture(ILightmappable lightmappableObject, Shader shader, Texture2D texture)
    {
        if (lightmappableObject == null || shader == null || texture == null) return null;

        var lightmappedObject = GetLightmappedObject(lightmappableObject);
        if (lightmappedObject == null) return null;

        // Check if a material that matches the requested arguments already exists
        var matchingMaterial =
            _materials.FirstOrDefault(
                material =>
                material != null && material.shader != null && material.mainTexture != null && material.shader == shader &&
                material.mainTexture == texture);

        // create a new material
        if (matchingMaterial == null)
        {
            matchingMaterial = new Material(shader);
            matchingMaterial.SetTexture("_MainTex", texture);
            matchingMaterial.SetTexture("_LightMap", LightmapTexture);
            // The name is built from shader and texture names; for shader "Custom/Lit" and texture
            // "Brick Wall" it becomes "custom_lit_brick_wall".
            matchingMaterial.name = shader.name.Replace('/', '_').ToLowerInvariant() + "_" +
                                    texture.name.Replace(' ', '_').ToLowerInvariant();
            _materials.Add(matchingMaterial);
        }

        return matchingMaterial;
    }

    /// <summary>
    /// Reconnects a stored entry to a live behaviour by id: a positive id re-points the entry with
    /// that id to this behaviour. An id of zero or less means the object has none yet, so one is
    /// assigned instead. If no entry has the id, nothing changes.
    /// </summary>
    public void SetObjectReferenceForId(ILightmappable lightmappableObject, int id)
    {
        if (lightmappableObject == null || _lightmappedObjects == null) return;
        var objectReference = lightmappableObject as MonoBehaviour;
        if (objectReference == null) return;

        if (id <= 0)
        {
            SetIdForObjectReference(lightmappableObject);
            return;
        }

        var lightmappedObject = _lightmappedObjects.FirstOrDefault(lmo => lmo.Id == id);
        if (lightmappedObject != null && lightmappedObject.ObjectReference != objectReference)
        {
            lightmappedObject.ObjectReference = objectReference;
        }
    }

    /// <summary>
    /// Draws a new scene-unique object id and writes it both to the entry and to the object so the
    /// two stay in step.
    /// </summary>
    private void SetIdForObjectReference(ILightmappable lightmappableObject)
    {
        if (lightmappableObject == null || _lightmappedObjects == null) return;

        var objectReference = lightmappableObject as MonoBehaviour;
        if (objectReference == null) return;

        var lightmappedObject = _lightmappedObjects.FirstOrDefault(lmo => lmo.ObjectReference == objectReference);

        if (lightmappedObject != null)
        {
            lightmappedObject.Id = THLightmapSceneData.Instance.UniqueLightmapObjectId;
            lightmappableObject.SetLightmapObjectId(lightmappedObject.Id);
        }
    }

    public void Cleanup()
    {
        // cleanup object references if object has been destroyed
        CleanupObjectReferences();
        // cleanup unused materials
        CleanupMaterialReferences();
    }

    #region private methods

    /// <summary>
    /// Resets all lists, takes a new id and registers each MonoBehaviour-based object once;
    /// duplicates in the input are skipped by the lookup. The final call computes the rectangle and
    /// notifies every object.
    /// </summary>
    private void Init(Texture2D lightmapTexture, IEnumerable<ILightmappable> objectsToLightmap, Shader mainShader, Shader subShader, bool forceShaderOverride)
    {
        _lightmapTexture = lightmapTexture;
        _lightmappedObjects = new List<LightmappedObject>();
        _materials = new List<Material>();
        _mainShader = mainShader;
        _subShader = subShader;

        _id = THLightmapSceneData.Instance.UniqueLightmapId;

        foreach (var lightmapObject in objectsToLightmap)
        {
            if (!IsObjectLightmappable(lightmapObject) || GetLightmappedObject(lightmapObject) != null) continue;
            
            _lightmappedObjects.Add(new LightmappedObject(lightmapObject));
            lightmapObject.OnLightmapAdded(this, true);
            lightmapObject.SetLightmapMainShader(mainShader, forceShaderOverride);
            lightmapObject.SetLightmapSubShader(subShader, forceShaderOverride);
        }

        OnLightmapTextureUpdated();
    }

    /// <summary>
    /// Merges the bounds of all registered objects into _screenBounds and returns their x and z
    /// extents; y is ignored. For one object with center (0,0,0) and size (10,2,4) the x range is
    /// -5 to 5 and the z range -2 to 2. With no objects it returns an all-zero rect and leaves
    /// _screenBounds unchanged.
    /// </summary>
    private THRect RecalculateScreenRect()
    {
        var lightmappedObjects = GetLightmappedObjects();
        if (lightmappedObjects.Count == 0) return new THRect(0, 0, 0, 0);

        _screenBounds = new Bounds(lightmappedObjects[0].GetBounds().center, lightmappedObjects[0].GetBounds().size);

        for (var i = 1; i < lightmappedObjects.Count; i++)
        {
            _screenBounds.Encapsulate(lightmappedObjects[i].GetBounds());
        }

        // THRect (0,0 is UpperLeft) is specified in world-space orientation Top is at z, left is at x  (x increases to east, z increase to south)
        return new THRect(_screenBounds.min.x, _screenBounds.max.x, _screenBounds.min.z, _screenBounds.max.z);
    }

    /// <summary>
    /// The new reference is stored before IsMaterialInUse runs, so this object no longer counts as
    /// a user of the old material. The old one is destroyed only if it belongs to this lightmap's
    /// pool and no live object still uses it.
    /// </summary>
    private void SetMainMaterial(LightmappedObject lightmappedObject, Material material)
    {
        if (lightmappedObject == null || material == null) return;

        var usedMaterial = lightmappedObject.MainMaterial;

        // replace the reference
        lightmappedObject.MainMaterial = material;

        // if the previous material reference is not used any more, remove it from lightmap and destroy it
        if (usedMaterial == material || !_materials.Contains(usedMaterial) || IsMaterialInUse(usedMaterial)) return;

        _materials.Remove(usedMaterial);
        DestroyImmediate(usedMaterial);
    }

    private void SetSubMaterial(LightmappedObject lightmappedObject, Material material)
    {
        if (lightmappedObject == null || material == null) return;

        var usedMaterial = lightmappedObject.SubMaterial;

        // replace the reference
        lightmappedObject.SubMaterial = material;

        // if the previous material reference is not used any more, remove it from lightmap and destroy it
        if (usedMaterial == material || !_materials.Contains(usedMaterial) || IsMaterialInUse(usedMaterial)) return;

        _materials.Remove(usedMaterial);
        DestroyImmediate(usedMaterial);
    }

    /// <summary>
    /// Entries whose behaviour was destroyed do not count, so a material held only by dead objects
    /// is treated as unused.
    /// </summary>
    private bool IsMaterialInUse(Material material)
    {
        return _lightmappedObjects.FirstOrDefault(lightmappedObject =>
                                                  lightmappedObject != null &&
                                                  lightmappedObject.ObjectReference != null &&
                                                  (lightmappedObject.MainMaterial == material ||
                                                   lightmappedObject.SubMaterial == material)) !=
               null;
    }

    /// <summary>
    /// Removes null entries, then entries whose behaviour was destroyed; iterating over a copy
    /// allows removal from the real list during the loop.
    /// </summary>
    private void CleanupObjectReferences()
    {
        _lightmappedObjects.RemoveAll(item => item == null);

        var lightmappedObjects = new List<LightmappedObject>(_lightmappedObjects);
        foreach (var lightmappedObject in lightmappedObjects.Where(lightmappedObject => lightmappedObject.ObjectReference == null))
        {
            _lightmappedObjects.Remove(lightmappedObject);
        }
    }

    /// <summary>
    /// Destroys every pooled material that no live object uses as main or sub material; a copy of
    /// the list is iterated because items are removed as it goes.
    /// </summary>
    private void CleanupMaterialReferences()
    {
        var materials = new List<Material>(_materials);
        foreach (var material in materials.Where(material => !IsMaterialInUse(material)))
        {
            _materials.Remove(material);
            DestroyImmediate(material);
        }
    }

    #endregion
}
