/*
 * Action that ties its effect to the music: Trigger only raises a flag, and the next beat reported
 * by AudioSequencer consumes that flag and sets IsInSuccessDance to true in the
 * PlayerPollingStation. Several triggers before one beat still set the value only once.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/SuccessDance Action")]
public class BeatBuddySuccessDance : Evtevo.TriggerSystem.Action {
    private bool _triggered;

    private void Start()
    {
        AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
        _triggered = false;
    }

    public void OnAudioSequencerEvent(int beat)
    {
        if (_triggered)
        {
            _triggered = false;
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInSuccessDance, true, this);
        }
    }

    public void OnEnable()
    {
        AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
    }

    public void OnDisable()
    {
        // Beat callbacks stop while the component is disabled, so a flag raised then waits until
        // it is enabled again.
        AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
    }

    public void OnDestroy()
    {
        AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
    }

    public override void Trigger()
    {
        _triggered = true;
    }
}
