using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Tracks the registered level parts and coordinates loading an exact set of them.
/// </summary>
public class DynLevelPartManager : ManagerBase<DynLevelPartManager, DynLevelPart>
{
    public bool EditorForceLoadParts;
    
    /// <summary>
    /// These values are static, so only one batch load is tracked at a time. A new call overwrites
    /// the count of the one before it.
    /// </summary>
    private static bool _loading;

    [SerializeField]
    private DynLevelPart[] _alwaysLoadedLevelparts;

    private static int _partsLeft;

    public List<DynLevelPart> Elements
    {
        get { return _elements; }
    }
    
    public static bool Loading
	{
		get
		{
		    return _loading;
		}
	}

    public static void LoadOnlyThoseParts(MonoBehaviour source, params DynLevelPart[] levelParts)
    {
        Debug.Log("Loading Specific Level Parts (already loading: " + _loading + "): " + string.Join(", ", levelParts.Select(l => l.LevelPartRootObjectName).ToArray()));

        // Loading stays true until every requested part reports back through PartFinished. With an
        // empty list, nothing ever reports back.
        _loading = true;

        _partsLeft = levelParts.Length;

        bool forceFireAndForgetUnloads = true;

        foreach (var levelPart in Instance._elements)
        {
            // Every part is unloaded without saving before the requested ones load.
            levelPart.TryUnload(forceFireAndForgetUnloads, true);
        }
        
        TryLoadLevelpars(levelParts);
    }

    private static void TryLoadLevelpars(DynLevelPart[] levelParts)
    {
        // A full collection runs between the unloads and the loads.
        System.GC.Collect();

        foreach (var levelPart in levelParts)
        {
            levelPart.TryLoad(PartFinished);
        }
    }

    public List<string> GetLoadedLevelparts()
    {
        return _elements.Where(o => o.LevelPartRootObject != null && o.LevelPartRootObject.activeSelf).Select(
            o => o.LevelPartRootObjectName).ToList();
    }

    public DynLevelPart[] GetLoadedLevelpartsInstances()
    {
        return _elements.Where(o => o.LevelPartRootObject != null && o.LevelPartRootObject.activeSelf).ToArray();
    }

    public DynLevelPart[] GetLevelPartsFromNames(IEnumerable<string> levelPartRootObjectNames)
    {
        return _elements.Where(o => levelPartRootObjectNames.Contains(o.LevelPartRootObjectName)).ToArray();
    }

    private static void PartFinished()
    {
        _partsLeft--;
        // An exact match with zero is needed. Extra finishes after zero drive the count negative
        // and leave the flag alone.
        if (_partsLeft == 0)
        {
            _loading = false;
        }
    }

    public static void SetLoading(bool state = true)
    {
        _loading = state;
    }
}
