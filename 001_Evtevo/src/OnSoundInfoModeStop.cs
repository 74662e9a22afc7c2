/*
 * Fires the trigger each time SoundInfoModeManager reports the mode turning off, subscribing in
 * Start and unsubscribing in OnDestroy.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnSoundInfoModeStop : Trigger {

    // Use this for initialization
    void Start () {

        if (Singleton<SoundInfoModeManager>.Instance != null)
        {       
            // No initial state is checked, so a mode that is already off at Start does not fire.
            Singleton<SoundInfoModeManager>.Instance.SoundInfoModeStatechanged += InstanceOnSoundInfoModeStatechanged;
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
        if (!b)
        {
            Run();
        }
    }

}
