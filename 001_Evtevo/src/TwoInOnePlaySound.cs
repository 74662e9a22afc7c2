/*
 * Plays the clip at a given index on a newly added AudioSource, which ignores listener pause and
 * volume. The source is removed after the clip's length has passed.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays a sound that ignores listener pause and volume.
/// </summary>
public class TwoInOnePlaySound : MonoBehaviour {
	[SerializeField] private AudioClipHolder[] _clips;

	public void PlaySound(int index) {
		AudioClipHolder clipHolder = _clips[index];
		AudioSource sound = gameObject.AddComponent<AudioSource>();
		sound.ignoreListenerPause = true;
		sound.ignoreListenerVolume = true;
		sound.volume = clipHolder.Volume;
		sound.pitch = clipHolder.Pitch;
		sound.loop = false;
		sound.clip = clipHolder.Clip;
		sound.playOnAwake = false;
		sound.Play();

		// Each call adds its own source, so plays can overlap. Each source is destroyed after its
		// clip's length.
		this.DelayExecSpecial(clipHolder.Clip.length, delegate {
			Destroy(sound);
		}, true);
	}

	[Serializable]
	private class AudioClipHolder {
		public AudioClip Clip;
		[Range(0f, 1f)]
		public float Volume = 1f;
		public float Pitch = 1f;
	}
}
