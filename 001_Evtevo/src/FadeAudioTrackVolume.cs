/*
 * Fades one audio track in or out through AudioSequencer, then triggers a follow-up object when
 * the fade ends.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FadeAudioTrackVolume : Action
{
    [SerializeField]
    private FadeDirection _fadeDirection;
    [SerializeField]
    private AudioTrack _audioTrackToFade;
    [SerializeField]
    private float _fadeDuration;
    [SerializeField]
    private GameObject _onFadeFinished;
    /// <summary>
    /// A negative value leaves the track's volume as it is before the fade.
    /// </summary>
    [SerializeField]
    private float _forceStartVolume = -1;

    public override void Trigger()
    {
        // With no track, nothing happens and no completion trigger fires.
        if (_audioTrackToFade == null)
        {
            return;
        }

        // Setting the volume first fixes where the fade starts, for example 0 before a fade in.
        if (_forceStartVolume >= 0)
        {
            _audioTrackToFade.SetVolume(_forceStartVolume);
        }

        // Only the In and Out values start a fade; any other value leaves the track unchanged.
        switch (_fadeDirection)
        {
            case FadeDirection.In:
                AudioSequencer.Instance.FadeIn(_audioTrackToFade, _fadeDuration, OnFadeFinished);
                break;
            case FadeDirection.Out:
                AudioSequencer.Instance.FadeOut(_audioTrackToFade, _fadeDuration, OnFadeFinished);
                break;
        }
    }

    /// <summary>
    /// AudioSequencer calls this back; if it is null, there is nothing to trigger.
    /// </summary>
    private void OnFadeFinished()
    {
        if (_onFadeFinished == null)
        {
            return;
        }

        // This action is passed along as the trigger's source.
        TriggerUtility.Trigger(_onFadeFinished, this);
    }
}
