/*
 * Keeps one editor-time record per scene of the lightmap areas and the editor tags they are
 * grouped by, reached through the lazily created Instance. Areas register and unregister through
 * the OnLightmapArea callbacks. Lookups find areas or lightmaps by tag, by lightmap reference or
 * by lightmap Id. Editor tags are an index-based list whose entry 0 is the default, and removing a
 * tag remaps the tag indices stored on the areas. All list and counter state is serialized, so it
 * survives scene saves and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary> Handles editor time data for THLightmapping such as Managers or ScreenAreas </summary>
[ExecuteInEditMode]
public class THLightmapSceneData : MonoBehaviour
{


    #region Static Members

    public static readonly int InvisibleLayer = 29;
    public static readonly int VisibleLayer = 30;

    private static THLightmapSceneData _instance;
    public static THLightmapSceneData Instance
    {
        get
        {
            // A component already in the scene is reused. Only when none exists is a hidden
            // GameObject created, with a placeholder scene name that also becomes editor tag 0.
            if (_instance == null){
                _instance = FindObjectOfType(typeof(THLightmapSceneData)) as THLightmapSceneData;
                if (_instance == null){
                    var go = new GameObject("LightmapSceneData");
                    _instance = go.AddComponent<THLightmapSceneData>();
                    go.hideFlags = HideFlags.HideInHierarchy;
                    _instance._sceneName = "SCENE_NAME";
                    _instance._lightmapAreas = new List<THLightmapArea>();
                    _instance._editorTags = new List<string>{_instance.SceneName};
                    _instance._activeEditorTag = 0;
                }
            }
            return _instance;
        }
    }

    #endregion


    #region Public Variables

    public int ActiveEditorTag
    {
        get{return _activeEditorTag;}
        // Out-of-range values fall back to tag 0: with three tags, 2 is kept while 3 or -1 become
        // 0.
        set{_activeEditorTag = (value < EditorTags.Count && value > -1) ? value : 0;}
    }

    public List<string> EditorTags
    {
        get{return _editorTags;}
    }

    public List<THLightmapArea> LightmapAreas
    {
        get{return _lightmapAreas;}

    }

    public string SceneName
    {
        get{return _sceneName;}
    }

    /// <summary>
    /// Pre-increments a serialized counter, so each read advances it and returns a new value; from
    /// a fresh counter the first read gives 1.
    /// </summary>
    public int UniqueLightmapId
    {
        get
        {
            return ++_uniqueLightmapId;
        }
    }

    public int UniqueLightmapObjectId
    {
        get
        {
            return ++_uniqueLightmapObjectId;
        }
    }

    #endregion


    #region Serialized

    [SerializeField]
    private List<THLightmapArea> _lightmapAreas;

    [SerializeField]
    private string _sceneName;

    [SerializeField]
    private List<string> _editorTags;

    [SerializeField]
    private int _activeEditorTag;

    [SerializeField]
    private int _uniqueLightmapId;

    [SerializeField]
    private int _uniqueLightmapObjectId;

    #endregion


    public void OnLightmapAreaCreate(THLightmapArea lma)
    {
        if (lma == null) return;
        _lightmapAreas.Add(lma);
    }


    /// <summary>
    /// Null or unregistered areas are ignored. After a removal, Cleanup runs over the lightmaps of
    /// the remaining areas.
    /// </summary>
    public void OnLightmapAreaDelete(THLightmapArea lma)
    {
        if (lma == null || !_lightmapAreas.Contains(lma)) return;
        _lightmapAreas.Remove(lma);
        Cleanup();
    }


    public void OnLightmapAreaSetVisible(THLightmapArea lma)
    {
        if (lma == null || !_lightmapAreas.Contains(lma)) return;
    }




    /// <summary>
    /// Returns null on success and an error message otherwise. Duplicates are detected by exact,
    /// case-sensitive string equality.
    /// </summary>
    public string AddEditorTag(string editorTag)
    {
        if (string.IsNullOrEmpty(editorTag))
        {
            return "Tag can not be empty";
        }

        var tag = EditorTags.FirstOrDefault(et => et.Equals(editorTag));

        if (string.IsNullOrEmpty(tag))
        {
            EditorTags.Add(editorTag);
            return null;
        }
        else
        {
            return "Tag already exists";
        }
    }

    public void RemoveEditorTag(int editorTag)
    {
        // Index 0 is the default tag and can't be removed, and neither can out-of-range indices.
        if (editorTag < 1 || editorTag > EditorTags.Count - 1) return;

        var tag = EditorTags[editorTag];

        if (!string.IsNullOrEmpty(tag))
        {
            EditorTags.RemoveAt(editorTag);
            // The active tag is reset because the indices after the removed tag shift down.
            _activeEditorTag = 0;

            // Set all lightmap areas to default editor tag
            foreach (var lightmapArea in LightmapAreas.Where(lightmapArea => lightmapArea.EditorTag == editorTag))
            {
                // This reset must run before the shift below; otherwise an area on tag 2 would
                // drop to 1 and then be reset as if it had used the removed tag.
                lightmapArea.EditorTag = 0;
            }

            // Shift areas using later tags down to follow their tag's new index
            foreach (var lightmapArea in LightmapAreas.Where(lightmapArea => lightmapArea.EditorTag > editorTag))
            {
                // For tags [Scene, A, B, C], removing 1 turns areas on 1 into 0, and areas on 2
                // and 3 into 1 and 2.
                lightmapArea.EditorTag = lightmapArea.EditorTag - 1;
            }
        }

    }


    public string GetEditorTagString(int editorTag)
    {
        // Invalid indices return tag 0's string instead of throwing.
        return (editorTag < 0 || editorTag > _editorTags.Count - 1) ? _editorTags[0] : _editorTags[editorTag];
    }


    public IEnumerable<THLightmapArea> GetLightmapAreasWithEditorTag(int editorTag)
    {
        // ToList returns a snapshot, so later tag changes or removals don't alter a sequence
        // already returned.
        return _lightmapAreas.Select(la => la).Where(la => la.EditorTag == editorTag).ToList();
    }

    /// <summary>
    /// Gets the lightmap area for lightmap.
    /// </summary>
    /// <returns>The lightmap area for lightmap.</returns>
    /// <param name="lightmap">Lightmap.</param>
    public THLightmapArea GetLightmapAreaForLightmap(THLightmap lightmap)
    {
        // Only areas that have a lightmap are checked, and they match by the same object or the
        // same Id. Returns null if none match.
        return _lightmapAreas.FirstOrDefault(la => la.Lightmap != null && (la.Lightmap == lightmap ||  la.Lightmap.Id == lightmap.Id));
    }



    public THLightmap GetLightmapForId(int id)
    {
        if (_lightmapAreas == null)
            return null;
        // Lightmaps with Id 0 are never returned, so asking for 0 gives null, as does an unknown
        // id.
        return _lightmapAreas.Where(lightmapArea => lightmapArea != null && lightmapArea.Lightmap != null && lightmapArea.Lightmap.Id != 0).Where(lightmapArea => lightmapArea.Lightmap.Id == id).Select(lightmapArea => lightmapArea.Lightmap).FirstOrDefault();
    }

    public void DestroyForever()
    {
        // Cleanup runs first so each lightmap releases its data before the lightmap and area
        // components are destroyed.
        Cleanup();
        foreach (var lma in LightmapAreas)
        {
            if (lma.Lightmap != null)
                DestroyImmediate(lma.Lightmap);
            DestroyImmediate(lma);
        }
        _lightmapAreas = null;
        DestroyImmediate(gameObject);
    }


    #region Monobehaviour Events
    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    private void OnSceneChanged()
    {
    }

    #endregion

    //Cleans up the lightmaps of all lightmap areas
    public void Cleanup()
    {
        if (_lightmapAreas == null)
            return;

        foreach (var lma in _lightmapAreas)
        {
            if (lma == null || lma.Lightmap == null)
                continue;
            lma.Lightmap.Cleanup();
        }
    }
}
