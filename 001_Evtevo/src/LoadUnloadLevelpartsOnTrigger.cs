/*
 * When triggered, looks up level parts by root object name through DynLevelPartManager, asks each
 * listed part to unload and then each listed part to load.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class LoadUnloadLevelpartsOnTrigger : Action
{
	public string[] _loadLevelPartRootObjectNames;

	public string[] _unloadLevelPartRootObjectNames;

	public override void Trigger()
	{
		DynLevelPart[] partsToLoad = Singleton<DynLevelPartManager>.Instance.GetLevelPartsFromNames(_loadLevelPartRootObjectNames);
		DynLevelPart[] partsToUnload = Singleton<DynLevelPartManager>.Instance.GetLevelPartsFromNames(_unloadLevelPartRootObjectNames);
		// Unloads run first, so a part named in both lists ends with a load request.
		foreach (DynLevelPart partToUnload in partsToUnload)
		{
			partToUnload.TryUnload(false, false);
		}
		for (int j = 0; j < partsToLoad.Length; j++)
		{
			DynLevelPart partToLoad = partsToLoad[j];
			partToLoad.TryLoad(null);
		}
	}
}
