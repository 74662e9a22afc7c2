/*
 * When triggered, plays one randomly chosen effect through the sequencer, passing the configured
 * music track along with it.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlaySyncedSoundEffect : Action 
{
    [SerializeField]
    private AudioEffect[] _effects;
    [SerializeField]
    private AudioTrack _syncedTrack;

    public override void Trigger()
    {
        int random = Random.Range(0, _effects.Length);
        AudioSequencer.Instance.PlayEffect(_effects[random], _syncedTrack);
    }
}
