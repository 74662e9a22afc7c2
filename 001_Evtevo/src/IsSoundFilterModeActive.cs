/*
 * Condition that is true while SoundInfoModeManager reports that sound info mode is on.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsSoundFilterModeActive : Condition 
{
    public override bool Evaluate()
    {
        return Singleton<SoundInfoModeManager>.Instance.IsInSoundInfoMode;
    }
}
