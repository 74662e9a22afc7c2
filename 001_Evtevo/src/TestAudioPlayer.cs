/*
 * Keyboard test bench for the audio sequencer. P, S, M and U play, stop, mute and unmute every
 * track. E plays the effects and R resets the tracks. B toggles the global listener pause, and O
 * plays this object's clip even while paused. W and Q fade the tracks in and out, and G and F fade
 * the global volume. K and L toggle the sound filter mode. Every fade takes 4 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestAudioPlayer : MonoBehaviour 
{
	public bool PlayAtStart = false;
	public AudioTrack[] AudioTracks;
	public AudioEffect[] AudioEffects;
	
	public float Volume = 1.0f;

	void Start()
	{
		if (PlayAtStart)
		{
			foreach (AudioTrack track in AudioTracks)
			{
				// Null entries are skipped here and for W and Q, but not for P, S, M or U.
				if (track == null)
					continue;

				AudioSequencer.Instance.Play(track, this, Volume);
			}
		}
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.P))
		{
			foreach(AudioTrack track in AudioTracks)
			{
				AudioSequencer.Instance.Play(track, this, Volume);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.S))
		{
			foreach(AudioTrack track in AudioTracks)
			{
				AudioSequencer.Instance.Stop(track, this);
			}
		}

		if (Input.GetKeyDown(KeyCode.M))
		{
			foreach (AudioTrack track in AudioTracks)
			{
				AudioSequencer.Instance.Mute(this, new AudioTrack[] { track });
			}
		}

		if (Input.GetKeyDown(KeyCode.U))
		{
			foreach (AudioTrack track in AudioTracks)
			{
				AudioSequencer.Instance.Unmute(this, track, true);
			}
		}

		if(Input.GetKeyDown(KeyCode.E))
		{
			foreach (AudioEffect effect in AudioEffects)
			{
				AudioSequencer.Instance.PlayEffect(effect, 1f, false);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.R))
		{
			AudioSequencer.Instance.Reset(new List<AudioTrack>(AudioTracks), TestAudioObserver.OnAudioReset);
		}

		if (Input.GetKeyDown(KeyCode.B))
		{
			AudioListener.pause = !AudioListener.pause;
		}
		
		if (Input.GetKeyDown(KeyCode.O))
		{
			// Lets this one-shot play while B has paused the listener.
			audio.ignoreListenerPause = true;
            audio.PlayOneShot(audio.clip);
		}
		
		if(Input.GetKeyDown(KeyCode.W))
		{
			foreach(AudioTrack track in AudioTracks)
			{
				if (track == null)
					continue;

				AudioSequencer.Instance.FadeIn(track, 4f);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Q))
		{
			foreach(AudioTrack track in AudioTracks)
			{
				if (track == null)
					continue;

				AudioSequencer.Instance.FadeOut(track, 4f);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.G))
		{
			AudioSequencer.Instance.FadeInGlobalVolume(4f);
		}
		
		if(Input.GetKeyDown(KeyCode.F))
		{
			AudioSequencer.Instance.FadeOutGlobalVolume(4f);
		}

		if (Input.GetKeyDown(KeyCode.K))
		{
			// Applies the sound filter mode to the first track only, so AudioTracks needs at least
			// one entry.
			AudioSequencer.Instance.OnSoundfilterModeEnabled(AudioTracks[0].THToSingleArray(), 4f);
		}


		if (Input.GetKeyDown(KeyCode.L))
		{
			AudioSequencer.Instance.OnSoundfilterModeDisabled(4f);
		}
	}
}
