using Evtevo.TriggerSystem;
using UnityEngine;

/// <summary>
/// Loads and unloads level parts named by their root objects when triggered.
/// </summary>
public class LoadUnloadLevelpartsOnTrigger : Action
{
	public string[] _loadLevelPartRootObjectNames;

	public string[] _unloadLevelPartRootObjectNames;

	public override void Trigger()
	{
		DynLevelPart[] levelPartsFromNames = Singleton<DynLevelPartManager>.Instance.GetLevelPartsFromNames(_loadLevelPartRootObjectNames);
		DynLevelPart[] levelPartsFromNames2 = Singleton<DynLevelPartManager>.Instance.GetLevelPartsFromNames(_unloadLevelPartRootObjectNames);
		DynLevelPart[] array = levelPartsFromNames2;
		// Unloads run first so the parts being dropped free their space before the new ones load;
		// a name in both lists ends up loaded.
		foreach (DynLevelPart dynLevelPart in array)
		{
			dynLevelPart.TryUnload(false, false);
		}
		for (int j = 0; j < levelPartsFromNames.Length; j++)
		{
			DynLevelPart dynLevelPart2 = levelPartsFromNames[j];
			dynLevelPart2.TryLoad(null);
		}
	}
}
