/*
 * Trigger action that sets an AudioTrack's volume after a configurable delay, 0.1 seconds by
 * default. The inspector limits the volume to 0–1.
 */
using UnityEngine;

public class SetVolumeDelayed : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    private AudioTrack _track;

    [Range(0f, 1f)]
    [SerializeField]
    private float _volume;

    [SerializeField]
    private float
        _delay = 0.1f;

    public override void Trigger()
    {
        this.DelayExec(_delay, () =>
            {
                _track.SetVolume(_volume);
            });
    }
}
