/*
 * Fires the trigger each time SoundInfoModeManager reports the mode turning on. It subscribes in
 * Start and unsubscribes in OnDestroy.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnSoundInfoModeStart : Trigger {

    // Use this for initialization
    void Start () {

        if (Singleton<SoundInfoModeManager>.Instance != null)
        {       
            Singleton<SoundInfoModeManager>.Instance.SoundInfoModeStatechanged += InstanceOnSoundInfoModeStatechanged;
            // If the mode is already on at Start, the change event was missed, so the handler is
            // called directly and the trigger fires once.
            if (Singleton<SoundInfoModeManager>.Instance.IsInSoundInfoMode)
            {
                InstanceOnSoundInfoModeStatechanged(true);
            }
        }
    }

    void OnDestroy()
    {
        if (Singleton<SoundInfoModeManager>.Instance != null)
        {
            Singleton<SoundInfoModeManager>.Instance.SoundInfoModeStatechanged -= InstanceOnSoundInfoModeStatechanged;
        }
    }

    private void InstanceOnSoundInfoModeStatechanged(bool b)
    {
        if (b)
        {
            Run();
        }
    }

}
