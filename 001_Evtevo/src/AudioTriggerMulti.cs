/*
 * A 3D zone that also drives the sound-info mode's noise track. Inside the zone the noise fades
 * the opposite way to the tracks, and entering or leaving reports the state to
 * SoundInfoModeManager. In WorkOnlyInSoundFindMode the tracks are silent outside that mode and are
 * unmuted on every update.
 */
using UnityEngine;

public class AudioTriggerMulti : AudioTrigger3D
{
	enum Mode
	{
		WorkAlsoInSoundFindMode,
		WorkOnlyInSoundFindMode
	}
	
	[SerializeField] Mode _mode;
	[SerializeField] EaseType _noiseFadeType;
	[SerializeField] [Range(0f,1f)] float _minNoiseVolume = 0.1f;

	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		
		if (enabled)
		{
			Singleton<SoundInfoModeManager>.Instance.SetInsideSFMAudioTrigger(true);
		}
	}

	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);

		if (enabled)
		{
			Singleton<SoundInfoModeManager>.Instance.SetInsideSFMAudioTrigger(false);
		}
	}


	protected override void UpdateVolume(Transform transform1)
	{
		_currentDistance = Vector3.Distance(transform1.position, transform.position);
		float distance = _maxDistance - _currentDistance;
		float maxDistance = _maxDistance - _minDistance;
		
		_volume = Mathf.Max(Ease(_fadeType, distance, maxDistance,1f,0f)*_maxVolume, _minVolume);
		// Noise is the inverse of the track fade, floored at _minNoiseVolume. With ease 0.5 the
		// noise is 0.5, and close in (ease 1) it drops to the default floor of 0.1.
		float noiseVolume = Mathf.Max(1 - Ease(_noiseFadeType, distance, maxDistance,1f,0f), _minNoiseVolume);
		
		if (_mode == Mode.WorkOnlyInSoundFindMode && !Singleton<SoundInfoModeManager>.Instance.IsInSoundInfoMode)
		{
			_volume = 0;
			noiseVolume = 0;
		}

		// The override is applied after the mode check, so it wins even when the mode would
		// silence the tracks.
		if (OverrideVolume.HasValue)
			_volume = OverrideVolume.Value;
		
		if (_mode == Mode.WorkOnlyInSoundFindMode)
		{
			AudioSequencer.Instance.Unmute(this, _tracks);
		}
		AudioSequencer.Instance.SetVolume(_tracks, _volume, _currentDistance);

		if (_mode == Mode.WorkOnlyInSoundFindMode || (_mode == Mode.WorkAlsoInSoundFindMode && Singleton<SoundInfoModeManager>.Instance.IsInSoundInfoMode))
		{
			// Passes the negated distance where the tracks get the distance.
			AudioSequencer.Instance.SetVolume(Singleton<SoundInfoModeManager>.Instance.NoiseTrack, noiseVolume, -_currentDistance);
		}
	}
}
