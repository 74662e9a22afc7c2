/*
 * Condition that reads the chosen setting from GlobalProgressManager through
 * SingletonAutoInstance.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsGlobalProgressSettingSet : Condition
{
	[SerializeField]
	private GlobalProgressManager.Settings _setting;
    public override bool Evaluate()
    {
	    return SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(_setting, false);
    }
}
