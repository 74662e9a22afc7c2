/*
 * When triggered, asks the audio sequencer to stop the configured track on behalf of this action.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class StopMusicTrack : Action 
{
    [SerializeField]
    private AudioTrack _track;
    [SerializeField]
    private float _volume;
    
    public override void Trigger()
    {
        AudioSequencer.Instance.Stop(_track, this);
    }
}
