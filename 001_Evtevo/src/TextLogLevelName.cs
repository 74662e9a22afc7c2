/*
 * Writes the loaded level's name and the data path to the text log under a LevelLoaded entry.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class TextLogLevelName : TextLog
{
	public override void Trigger()
	{
		Log("LevelLoaded", Application.loadedLevelName + " | " + Application.dataPath);
	}
}
