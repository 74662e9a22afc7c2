/*
 * Debug observer that logs audio callbacks for one AudioTrack. Each log is gated by its own public
 * bool. OnEnable registers for the sequencer beat, the track beat and the observer callbacks, and
 * OnDisable removes the same three. Nothing is registered when no track is assigned.
 */
using UnityEngine;

/// <summary>
/// Test purposes one..
/// </summary>
public class TestAudioObserver : MonoBehaviour, IAudioBeatObserver, IAudioNoteObserver, IAudioNoteOffsetObserver, IAudioObserver, IAudioStartObserver
{
    [SerializeField]
    private AudioTrack _audioTrack;

    public bool OnStart;
    public bool OnBeat;
    public bool OnNote;
    public bool OnNoteOffset;
    public bool OnAudioTrackBeat;
    public bool OnAudioSequencerBeat;

    [SerializeField]
    private float _offset = -0.1f;

    public void OnEnable()
    {
        if (_audioTrack == null)
            return;

        AudioSequencer.AddBeatEvent(OnAudioSequencerBeatEvent);
        _audioTrack.AddBeatEvent(OnAudioTrackBeatEvent);
        // The same _offset is passed to Remove in OnDisable. Changing it while enabled may stop
        // the removal from matching.
        _audioTrack.Register(this, _offset);
    }

    public void OnDisable()
    {
        if (_audioTrack == null)
            return;

        AudioSequencer.RemoveBeatEvent(OnAudioSequencerBeatEvent);

        _audioTrack.Remove(this, _offset);
        _audioTrack.RemoveBeatEvent(OnAudioTrackBeatEvent);
    }

    public void OnAudioStart()
    {
        if (OnStart)
            Debug.Log("OnStart: " + _audioTrack.name);
    }

    public void OnAudioBeat(int beat)
    {
        if (OnBeat)
            Debug.Log("OnBeat: " + beat);
    }

    public void OnAudioNote(MidiNote note)
    {
        if (OnNote)
            Debug.Log("OnAudioNote: " + note.Name);
    }

    public void OnAudioNoteOffset(MidiNote note)
    {
        if (OnNoteOffset)
            Debug.Log("OnAudioNoteOffset: " + note.Name);
    }

    /// <summary>
    /// Static, so TestAudioPlayer can pass it as the reset callback without an instance.
    /// </summary>
    public static void OnAudioReset()
    {
        Debug.Log("OnReset");
    }

    public void OnAudioTrackBeatEvent(int beat)
    {
        if(OnAudioTrackBeat)
            Debug.Log("OnAudioTrackBeat: " + beat);
    }

    public void OnAudioSequencerBeatEvent(int beat)
    {
        if(OnAudioSequencerBeat)
            Debug.Log("OnAudioSequencerBeat: " + beat);
    }
}
