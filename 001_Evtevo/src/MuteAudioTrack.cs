/*
 * Trigger action that first starts the assigned AudioTrack through the sequencer if it is not
 * playing, then mutes it, unmutes it or flips its mute state, and can optionally set its volume to
 * match.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class MuteAudioTrack : Action
{
    /// <summary>
    /// Mute and Unmute force a state, while Toggle reads IsMuted and applies the opposite.
    /// </summary>
    private enum MuteState
    {
        Mute,
        Unmute,
        Toggle
    }

    [SerializeField]
    private MuteState _state;

    [SerializeField]
    private AudioTrack _track;

    [SerializeField, InspectorComment("When this is set the volume will be set to 0 on mute and to 1 on unmute.")]
    private bool _setVolume = true;

    public override void Trigger()
    {
        if(!this._track.IsPlaying)
            AudioSequencer.Instance.Play(this._track, this);

        switch(this._state)
        {
            case MuteState.Mute:
                this._track.Mute(this);
                break;
            case MuteState.Unmute:
                this._track.Unmute(this);
                break;
            case MuteState.Toggle:
                if(this._track.IsMuted)
                    this._track.Unmute(this);
                else
                    this._track.Mute(this);
                break;
        }

        // Volume follows the resulting mute state, so Toggle sets 0 after muting and 1 after
        // unmuting.
        if(this._setVolume)
            this._track.SetVolume(this._track.IsMuted ? 0.0f : 1.0f);
    }
}
