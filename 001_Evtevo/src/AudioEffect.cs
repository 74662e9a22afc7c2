using System;
using UnityEngine;

/// <summary>
/// A sound effect asset: one clip and the loudest volume it plays at. AudioSequencer.PlayEffect
/// plays it on a new AudioSource of its effects object and removes that source once it is silent.
/// </summary>
[Serializable]
public class AudioEffect : ScriptableObject
{
	[SerializeField]
	private AudioClip _clip;
	[SerializeField]
	private float _maxVolume = 1f;

	public float MaxVolume { get { return _maxVolume; } }

	/// <summary>
	/// Starts the clip on a new AudioSource added to target, at volume times MaxVolume; null
	/// without a clip.
	/// </summary>
	public AudioSource Play(GameObject target, float volume, bool loop)
	{
		if (_clip == null || target == null)
			return null;

		AudioSource source = target.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = _clip;
		source.loop = loop;
		source.volume = Mathf.Clamp01(volume) * Mathf.Clamp01(_maxVolume);
		source.Play();
		return source;
	}
}
