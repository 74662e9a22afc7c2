/*
 * Each physics step, asks the audio sequencer to hold one track at a set volume and priority.
 */
using UnityEngine;

public class ForceTrackVolume : MonoBehaviour {

	[SerializeField]private AudioTrack _track;
	[SerializeField] private float _volume = 1;
	[SerializeField]private int _priority = -1000;
	
	private void FixedUpdate () {
		AudioSequencer.Instance.SetVolume(_track, _volume, _priority);
	}
}
