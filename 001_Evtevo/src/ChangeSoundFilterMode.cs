/*
 * Switches the sound info mode on or off on the SoundInfoModeManager singleton.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ChangeSoundFilterMode : Action
{
    public enum SoundInfoModeState { On, Off }

    [SerializeField]
    private SoundInfoModeState _state;

    public override void Trigger()
    {
        // Off stops the mode; On, the only other value, starts it.
        if (_state == SoundInfoModeState.Off)
        {
            Singleton<SoundInfoModeManager>.Instance.StopSoundInfoMode();
        }
        else
        {
            Singleton<SoundInfoModeManager>.Instance.StartSoundInfoMode();
        }
    }
}
