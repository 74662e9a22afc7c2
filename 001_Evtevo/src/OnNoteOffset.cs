/*
 * Fires on each note of a track delivered at a set offset. It can skip muted tracks and notes
 * heard while the player is out of range.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnNoteOffset : Trigger, IAudioNoteOffsetObserver {
    [SerializeField]
    float _offset;

	[SerializeField]
	private AudioTrack _track;

    [SerializeField]
    private bool _treatMuteAsStop = false;

	[SerializeField]
	float _overrideReactOnPlayerDistance;
	ReactOnPlayerDistance _reactOnPlayerDistanceComp;

	void Start() {
		if (_overrideReactOnPlayerDistance >= 0) {
			if (_reactOnPlayerDistanceComp == null) {
				_reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
			}
			if (_overrideReactOnPlayerDistance > 0) {
				_reactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
			}
		}
	}

	/// <summary>
	/// Can be called before Start: it creates the distance component if needed, and Start then
	/// reuses it instead of adding another.
	/// </summary>
	public void SetReactOnPlayerDistance(float newDistance) {
		if (_reactOnPlayerDistanceComp == null) {
			_reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
		}
		// The new distance adds to the component's current one, so 10 plus 5 gives 15. The sum
		// becomes the override, so gating applies whenever it is zero or above.
		_overrideReactOnPlayerDistance = _reactOnPlayerDistanceComp.Distance + newDistance;
		_reactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
	}

	public void OnEnable() {
		_track.Register(this, _offset);
	}

	public void OnDisable() {
		_track.Remove(this, _offset);
	}

	public void OnAudioNoteOffset(MidiNote note) {
		if (_treatMuteAsStop && AudioSequencer.Instance.IsMuted(_track)) {
			return;
		}
		// As in Start, a negative override fires regardless of distance.
		if (_overrideReactOnPlayerDistance >= 0 && !_reactOnPlayerDistanceComp.Active) {
			return;
		}
		Run();
	}
}
