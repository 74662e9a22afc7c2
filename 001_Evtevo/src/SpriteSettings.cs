/*
 * ScriptableObject holding SpriteLOD groups and the index of the active group. GetLODIdForObject
 * picks a LOD id from an object's world height within the active group, and GetLODForId finds the
 * entry with that id across all groups. Instance returns null and SetLODActive does nothing.
 */
using UnityEngine;

public class SpriteSettings : ScriptableObject
{
    public int ActiveLODGroupIdx; // index in SpriteLodGroups : should be set with GUI or GameSettings class

    public bool LODEnabled;

    public SpriteLODGroup[] SpriteLODGroups;

    public SpriteLODGroup ActiveLODGroup
    {
        get
        {
            // Null when the array is null or ActiveLODGroupIdx is not below its length.
            return SpriteLODGroups != null && SpriteLODGroups.Length > ActiveLODGroupIdx ? SpriteLODGroups[ActiveLODGroupIdx] : null;
        }
    }

    public static SpriteSettings Instance
    {
        get
        {
            return null; // no dynamic LOD system needed
        }
    }

    public int GetLODIdForObject(Transform t)
    {
		if(ActiveLODGroup == null) 
			return 0;

        foreach (SpriteLOD lod in ActiveLODGroup.SpriteLODs)
        {
            if (lod == null)
            {
                // missing or unassigned
                continue;
            }

            // The band is exclusive at fromY and inclusive at toY, and the first match in array
            // order wins. For example, y = 10 matches a LOD with fromY 0 and toY 10, but not one
            // with fromY 10.
            if (t.position.y > lod.fromY && t.position.y <= lod.toY)
            {
                return lod.Id;
            }
        }
        // this is the default sprite material without any replacement
        return 0;
    }

    public SpriteLOD GetLODForId(int id)
    {
        // An empty array returns null at once. Otherwise every group is scanned in order, so an id
        // repeated across groups resolves to the earliest entry.
        if (SpriteLODGroups != null && SpriteLODGroups.Length == 0) return null;

        foreach(var lg in SpriteLODGroups)
        {
            if (lg == null)
            {
                // missing or unassigned
                continue;
            }

            foreach (var lod in lg.SpriteLODs)
            {
                if (lod == null)
                {
                    // missing or unassigned
                    continue;
                }

                if (lod.Id == id)
                {
                    return lod;
                }
            }
        }
        return null;
    }

    public void SetLODActive(bool active, bool forceUpate = false)
    {
    }
}
