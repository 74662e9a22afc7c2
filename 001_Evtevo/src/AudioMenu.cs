/*
 * Converts the stored music volume, which stays between 0.1 and 1, to a 0–1 slider and back.
 * Slider moves set the global listener volume and notify the audio sequencer.
 */
using UnityEngine;

public class AudioMenu : MonoBehaviour
{
	[SerializeField]
	private UISlider _musicSlider;

	private bool _init;

	private void OnEnable()
	{
		// While _init is raised, OnSliderChange ignores any change raised by setting the slider
		// here.
		_init = true;
		// Example: a volume of 0.55 gives (0.55 - 0.1) / 0.9 = 0.5.
		_musicSlider.sliderValue = (GameSettings.MusicVolume - 0.1f) / 0.9f;
		_init = false;
	}

	private void OnSliderChange(float value)
	{
		if (!_init)
		{
			GameSettings.MusicVolume = 0.1f + _musicSlider.sliderValue * 0.9f;
			AudioListener.volume = GameSettings.MusicVolume;
			if (AudioSequencer.Instance != null)
			{
				AudioSequencer.Instance.OnAudioVolumeChanged();
			}
		}
	}
}
