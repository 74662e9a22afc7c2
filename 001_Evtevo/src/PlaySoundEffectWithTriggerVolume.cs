/*
 * When triggered, plays one effect chosen at random, at the volume read from the linked audio
 * trigger at that moment.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlaySoundEffectWithTriggerVolume : Action 
{
    [SerializeField]
    private AudioTrigger _audioTrigger;
    
	[SerializeField]
    private AudioEffect[] _effects;

    public AudioTrigger AudioTrigger
    {
        get { return _audioTrigger; }
        set { _audioTrigger = value; }
    }

    private void Start()
    {
        return;
    }

    public override void Trigger()
    {
        // Integer Random.Range excludes its upper bound, so with three effects the index is 0, 1
        // or 2.
        int random = Random.Range(0, _effects.Length);

        AudioSequencer.Instance.PlayEffect(_effects[random], this.AudioTrigger.Volume);
    }
}
