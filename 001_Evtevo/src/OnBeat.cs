/*
 * Fires on every Nth beat from the audio sequencer, optionally only while a distance component
 * reports the player in range.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnBeat : Trigger {
	[SerializeField]
	private float _overrideReactOnPlayerDistance;
    private ReactOnPlayerDistance _reactOnPlayerDistanceComp;

	[SerializeField]
	private int _onWhatBeat = 1;

	public void OnEnable() {
		AudioSequencer.AddBeatEvent(OnAudioBeat);
	}

	private void Start() {
		// A negative override turns distance gating off. Zero adds the component with its own
		// distance; a positive value also sets that distance.
		if (_overrideReactOnPlayerDistance >= 0) {
			_reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
			if (_overrideReactOnPlayerDistance > 0) {
				_reactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
			}
		}
	}

	public void OnDisable() {
		AudioSequencer.RemoveBeatEvent(OnAudioBeat);
	}

	public void OnAudioBeat(int beat) {
		// Example: with every 4th beat chosen, beats 4 and 8 fire and beat 6 does not.
		if (_overrideReactOnPlayerDistance < 0 ||  _reactOnPlayerDistanceComp.Active) {
			if(gameObject.activeSelf && beat % _onWhatBeat == 0)
				Run();
		}
	}
}
