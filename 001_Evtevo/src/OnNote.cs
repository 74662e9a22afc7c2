/*
 * While enabled, fires on each note of an observed audio track. Firing can be gated by player
 * distance and can skip muted tracks. The track's mute changes are forwarded to two separate
 * objects.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnNote : Trigger, IAudioNoteObserver {
    [SerializeField]
    private AudioTrack _track;

    [SerializeField]
    private bool _treatMuteAsStop = false;
    [SerializeField]
    float _overrideReactOnPlayerDistance;
    ReactOnPlayerDistance _reactOnPlayerDistanceComp;

    [SerializeField]
    private GameObject _onMute;
    [SerializeField]
    private GameObject _onUnmute;

    [SerializeField, InspectorCommentAttribute("Enable this if this gameobject moves so react on player distance works")]
    private bool _dynamicObject;

    /// <summary>
    /// Registers with offset 0 so notes arrive on time. OnDisable removes the same pair, so a
    /// disabled object gets no notes.
    /// </summary>
    public void OnEnable() {
        _track.Register(this, 0);
        _track.AddMuteEvent(AudioMuteEvent);
	}

    /// <summary>
    /// True means muted and triggers the mute object; false triggers the unmute object.
    /// </summary>
    private void AudioMuteEvent(bool b) {
        TriggerUtility.Trigger(b ? _onMute : _onUnmute, this);
    }

	public void OnDisable() {
	    _track.Remove(this, 0);
        _track.RemoveMuteEvent(AudioMuteEvent);
	}

	/// <summary>
	/// Adds the distance component only when the override is zero or above; a positive value also
	/// replaces its distance.
	/// </summary>
	private void Start() {
        if (_overrideReactOnPlayerDistance >= 0) {
            _reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
            if (_overrideReactOnPlayerDistance > 0) {
                _reactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
            }
        }
	}

    public void OnAudioNote(MidiNote note) {
	    
        // With distance gating on (override at zero or above), fires only when the player is in
        // range; a negative override fires on every note.
        if (_overrideReactOnPlayerDistance >= 0 && !_reactOnPlayerDistanceComp.Active) {
            return;
        }
        // With mute treated as stop, notes of a muted track fire nothing.
        if (_treatMuteAsStop 
            && AudioSequencer.Instance.IsMuted(_track)) {
            return;
        }
        // A moving object passes its current position to the distance component on each note
        // before firing.
        if (_dynamicObject && _overrideReactOnPlayerDistance >= 0) {
            _reactOnPlayerDistanceComp.SetPosition(transform.position);
        }
        Run();
    }
}
