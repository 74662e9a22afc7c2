/*
 * Fades the global audio volume in or out through AudioSequencer, then triggers a follow-up object
 * when the fade ends.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FadeGlobalAudioVolume : Action
{
    [SerializeField]
    private FadeDirection _fadeDirection;
    [SerializeField]
    private float _fadeDuration;
    [SerializeField]
    private GameObject _onFadeFinished;

    public override void Trigger()
    {
        // Only In and Out start a fade.
        switch (_fadeDirection)
        {
            case FadeDirection.In:
                AudioSequencer.Instance.FadeInGlobalVolume(_fadeDuration, OnFadeFinished);
                break;
            case FadeDirection.Out:
                AudioSequencer.Instance.FadeOutGlobalVolume(_fadeDuration, OnFadeFinished);
                break;
        }
    }

    /// <summary>
    /// AudioSequencer calls this back on completion; with no follow-up set, it does nothing.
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
