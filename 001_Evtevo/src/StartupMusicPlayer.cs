/*
 * On Start, hands each configured track and its volume to the shared AudioSequencer, passing this
 * component along.
 */
using UnityEngine;

public class StartupMusicPlayer : MonoBehaviour
{
	public AudioTrackHolder[] AudioTracks;

	// Use this for initialization
	void Start ()
	{
		foreach(var track in AudioTracks)
		{
			AudioSequencer.Instance.Play(track.AudioTrack, this, track.Volume);
		}
	}
	
	[System.Serializable]
	public class AudioTrackHolder
	{
		public AudioTrack AudioTrack;
		[Range(0.0f, 1.0f)]
		public float Volume;
	}
}
