/*
 * Condition that reads the SoundFilterModeUnlocked setting from GlobalProgressManager through
 * SingletonAutoInstance.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsSoundFilterModeUnlocked : Condition
{
	public override bool Evaluate()
	{
		return SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.SoundFilterModeUnlocked, false);
	}
}
