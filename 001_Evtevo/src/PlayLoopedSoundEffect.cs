/*
 * Plays a looping sound effect through AudioSequencer when triggered, fading it in and later out,
 * with at most one loop per component. Every playing component sits in a static list so that
 * StopAllPlaying can fade them all out. When an AudioTrigger is assigned, its Volume replaces
 * _volume, and after the fade-in AdjustVolume keeps following it on each fixed update. Stop clears
 * _playingLoop, which ends the fade-in and volume loops and lets a later Trigger start a new loop.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class PlayLoopedSoundEffect : Action {
    private static List<PlayLoopedSoundEffect> _activeLoops = new List<PlayLoopedSoundEffect>();

    [SerializeField]
    private AudioEffect _effect;

    [SerializeField]
    private float _volume;

    [SerializeField]
    private float _fadeInTime;

    [SerializeField]
    private float _fadeOutTime;

    [SerializeField]
    private AudioTrigger _optionalVolumeFromAudioTrigger;

    private float _fadeTimeRunning;

    private AudioSource _playingLoop;

    public AudioSource PlayingLoop {
        get {
            return _playingLoop;
        }
    }

    public static void StopAllPlaying() {
        // Each Stop removes the element at index 0, so the loop ends once every active loop has
        // been stopped.
        while( _activeLoops.Count > 0 ) {
            _activeLoops[0].Stop();
        }
    }

    public void Stop() {
        _fadeTimeRunning = 0f;
        _activeLoops.Remove( this );
        // The fade-out gets the source as an argument because _playingLoop is cleared next. It
        // runs on AudioSequencer, so it continues even if this object is destroyed.
        AudioSequencer.Instance.StartCoroutine( FadeOut( _playingLoop ) );
        _playingLoop = null;
    }

    private System.Collections.IEnumerator AdjustVolume() {
        while( _playingLoop != null ) {
            _playingLoop.volume = _optionalVolumeFromAudioTrigger.Volume * _effect.MaxVolume;
            yield return new WaitForFixedUpdate();
        }
    }

    public override void Trigger() {
        if( SoundInfoModeManager.Instance.IsInSoundInfoMode ) {
            return;
        }

        if( _playingLoop == null ) {
            _playingLoop = AudioSequencer.Instance.PlayEffect( _effect, _volume, true );
            _fadeTimeRunning = 0f;
            _activeLoops.Add( this );
            AudioSequencer.Instance.StartCoroutine( FadeIn() );
        }
    }

    private void OnDestroy() {
        if( _playingLoop != null ) {
            _playingLoop.Stop();
            Destroy( _playingLoop );
        }
    }

    private System.Collections.IEnumerator FadeOut( AudioSource playingLoop ) {
        if( playingLoop != null ) {
            var currentVolume = playingLoop.volume;

            // With _fadeOutTime 0.5 and a starting volume of 0.8, the volume is 0.4 after 0.25 s.
            // A fade time of 0 stops the source at once.
            while( _fadeTimeRunning < _fadeOutTime ) {
                playingLoop.volume = Mathf.Lerp( currentVolume, 0f, _fadeTimeRunning / _fadeOutTime );
                _fadeTimeRunning += Time.deltaTime;
                yield return null;
            }

            playingLoop.Stop();
            Destroy( playingLoop );
        }
    }

    private System.Collections.IEnumerator FadeIn() {
        while( _playingLoop != null && _fadeTimeRunning < _fadeInTime ) {
            if( _optionalVolumeFromAudioTrigger != null ) {
                _volume = _optionalVolumeFromAudioTrigger.Volume;
            }

            _playingLoop.volume = Mathf.Lerp( 0f, _volume * _effect.MaxVolume, _fadeTimeRunning / _fadeInTime );
            _fadeTimeRunning += Time.deltaTime;
            yield return null;
        }

        if( _optionalVolumeFromAudioTrigger != null ) {
            _volume = _optionalVolumeFromAudioTrigger.Volume;
            StartCoroutine( AdjustVolume() );
        }

        if( _playingLoop != null ) {
            // The lerp stops short of its end value, so the final volume is set exactly here. With
            // a fade-in time of 0, this is the only assignment.
            _playingLoop.volume = _volume * _effect.MaxVolume;
        }
    }
}
