/*
 * On each offset note in range, triggers a start object and schedules an end object for when the
 * note finishes. The base objects are never triggered because Run is never called.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnNoteOffsetStartEnd : Trigger, IAudioNoteOffsetObserver {
	[SerializeField]
	private float _offset = 0;

	[SerializeField]
	private AudioTrack _track;

	[SerializeField]
	private float _overrideReactOnPlayerDistance;
	ReactOnPlayerDistance _reactOnPlayerDistanceComp;

	[SerializeField, InspectorCommentAttribute("Objects To Trigger will not be triggered", 0.8f,0,0)]
	private GameObject _onStartOffset;
	[SerializeField]
	private GameObject _onNoteEnd;

	void Start() {
		if (_overrideReactOnPlayerDistance >= 0) {
			_reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
			if (_overrideReactOnPlayerDistance > 0) {
				_reactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
			}
		}
	}

	public void OnEnable() {
		_track.Register(this, _offset);
	}

	public void OnDisable() {
		_track.Remove(this, _offset);
	}

	public void OnAudioNoteOffset(MidiNote note) {
		if (_overrideReactOnPlayerDistance >= 0 && !_reactOnPlayerDistanceComp.Active)
			return;

		if (_onStartOffset != null) {
			TriggerUtility.Trigger(_onStartOffset, this);
		}
		// Example: a 2 second note with a 0.5 offset triggers the end object 1.5 after the start
		// object.
		this.DelayExec(note.Duration-_offset, () => OnNoteEnd());
	}

	private void OnNoteEnd() {
		if (_onNoteEnd != null) {
			TriggerUtility.Trigger(_onNoteEnd, this);
		}
	}
}
