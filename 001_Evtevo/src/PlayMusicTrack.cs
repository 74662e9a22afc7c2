/*
 * When triggered, asks the shared audio sequencer to play one configured music track at the set
 * volume.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlayMusicTrack : Action 
{
    [SerializeField]
    private AudioTrack _track;
    [SerializeField, Range(0, 1)]
    private float _volume;
    
    
    public override void Trigger()
    {
        AudioSequencer.Instance.Play(_track, this, _volume);
    }
}
