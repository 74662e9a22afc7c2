/*
 * Test component that, while enabled, observes each listed audio track and logs notes and beats. R
 * asks the sequencer to reset to those tracks after resetAfterBeat, calling OnAudioReset when
 * done. S stops the first track, then the whole array.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TestAudioReset : MonoBehaviour, IAudioBeatObserver {
	public int resetAfterBeat;
	public AudioTrack[] audioTracksToPlayAfterReset;

	#region IAudioObserver implementation

	/// <summary>
	/// Registration and removal pair with enable and disable, so beats arrive only while the
	/// component is enabled.
	/// </summary>
	public void OnEnable() {
		foreach (AudioTrack audioTrack in this.audioTracksToPlayAfterReset) {
			audioTrack.Register(this);
		}
	}

	public void OnDisable() {
		foreach (AudioTrack audioTrack in this.audioTracksToPlayAfterReset) {
			audioTrack.Remove(this);
		}
	}

	#endregion

    public void OnAudioNote(MidiNote note)
    {
        Debug.Log("Note: " + note.SequenceIdx);
    }
    #region IAudioBeatObserver implementation

    public void OnAudioBeat(int beat)
    {
		Debug.Log("Beat: " + beat);
    }

	#endregion


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            // A negative value disables the reset key, which also keeps the uint cast below from
            // wrapping.
            if (resetAfterBeat > -1)
            {
                AudioSequencer.Instance.Reset(new List<AudioTrack>(this.audioTracksToPlayAfterReset), new System.Action(OnAudioReset), (uint)resetAfterBeat);
            }
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            // The length guard covers only the single-track stop. The array stop runs regardless.
            if (this.audioTracksToPlayAfterReset.Length > 0)
            {
                AudioSequencer.Instance.Stop(this.audioTracksToPlayAfterReset[0], this);
            }
            AudioSequencer.Instance.Stop(this.audioTracksToPlayAfterReset, this);
        }
    }

    public void OnAudioReset()
    {
        Debug.Log("Reset Callback");
    }
}
