/*
 * Observes a track's notes at an offset and opens a short window on each one. The first Trigger
 * call inside that window runs the actions with the time left in the note. If an end object is
 * set, a coroutine later runs them again with the time to the next note.
 */
using System.Collections;
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnNoteInterval : ActionTrigger, IAudioNoteOffsetObserver {
    [SerializeField]
    private float _noteOffset = 0;

    [SerializeField]
    private float _noteOnDuration = 0;

    [SerializeField]
    private GameObject _onNoteEnd;

    [SerializeField]
    private GameObject _onNoteStart;
    
    [SerializeField]
    private AudioTrack _sound;

    private bool _isOnNote = false;

    private float _noteEndDuration;
    private float _noteEndToNextNoteDuration;

    private bool _wasTriggered;

	public void OnEnable() {
        _sound.Register(this, _noteOffset);
	}

   

    public void OnDisable() {
        _sound.Remove(this, _noteOffset);
    }

    /// <summary>
    /// Closing the window first means a second call for the same note does nothing. The data
    /// carries the note duration minus the offset.
    /// </summary>
    public override void Trigger() {
        if (_isOnNote) {
            _isOnNote = false;
            _wasTriggered = true;
            var data = new FloatData(_noteEndDuration);
            Run(data);

            if (_onNoteStart) {
                TriggerUtility.Trigger(_onNoteStart, this, data);
            }
        }
    }

    /// <summary>
    /// Closes the window after the configured on-duration, even if Trigger was never called.
    /// </summary>
    IEnumerator ResetOnNote(float noteOnDuration) {
        yield return new WaitForSeconds(noteOnDuration);
        _isOnNote = false;
    }

    /// <summary>
    /// Runs regardless of whether the window was used; an untriggered note only waits one extra
    /// frame first.
    /// </summary>
    IEnumerator TimeNoteEnd(float noteDuration) {
        if (!_wasTriggered)
            yield return null;
        yield return new WaitForSeconds(noteDuration);
        var data = new FloatData(_noteEndToNextNoteDuration);
        _wasTriggered = false;
        Run(data);

        if (_onNoteEnd) {
            TriggerUtility.Trigger(_onNoteEnd, this, data);
        }
    }

    public void OnAudioNoteOffset(MidiNote note) {
        _isOnNote = true;
        // Example: a note of duration 1.5 with an offset of 0.5 leaves 1.0 until its end.
        _noteEndDuration = note.Duration - _noteOffset;
        _noteEndToNextNoteDuration = note.NextNoteOffset;
        StartCoroutine(ResetOnNote(_noteOnDuration));
        if(_onNoteEnd)
            StartCoroutine(TimeNoteEnd(_noteEndDuration));
    }
}
