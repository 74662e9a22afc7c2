/*
 * Plays configured sound effects through the audio sequencer when triggered, either one picked by
 * a random bucket or every effect in turn. The source returned by the last play is kept so that a
 * later trigger can be skipped while it still sounds. Nothing plays while sound info mode is on.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlaySoundEffect : Action 
{
    [SerializeField]
    private AudioEffect[] _effects;
    [SerializeField]
    private bool _random;
    [SerializeField]
    private float _volume;

    [SerializeField] 
    private bool _dontPlayIfStillPlaying;
    
    private RandomBucket _randomBucket;

    private AudioSource _playingLoop;
    private AudioSource _audioSource;

    public AudioSource PlayingLoop
    {
        get { return _playingLoop; }
        set { _playingLoop = value; }
    }

    private void Start()
    {
        if (_random == true)
        {
            // The bucket spans indices from 0 up to the effect count and is built only in random
            // mode, which is the only branch that reads Next.
            _randomBucket = new RandomBucket(0, _effects.Length, 3);
        }
    }

    public override void Trigger()
    {
	    if (Singleton<SoundInfoModeManager>.Instance.IsInSoundInfoMode)
		    return;
		
		// Relies on the source stored by the previous Trigger; with several effects this checks
		// only the last one started.
		if (_dontPlayIfStillPlaying == true && _audioSource != null && _audioSource.isPlaying == true)
			return;
		
        if (_effects.Length == 0)
        {
            Debug.LogWarning("Empty PlaySoundEffect!", gameObject);
            return;
        }

        if (_random == true)
        {
            _audioSource = AudioSequencer.Instance.PlayEffect(_effects[_randomBucket.Next], _volume);
        }
        else
        {
            // NOTE: We have to be careful here: You may want to Play around with several AudioEffects here
            // But all of them will output into _audioSource
            foreach (AudioEffect effect in _effects)
            {
                _audioSource = AudioSequencer.Instance.PlayEffect(effect, _volume);
            }
        }
    }
}
