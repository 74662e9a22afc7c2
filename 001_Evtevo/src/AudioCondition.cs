/*
 * A condition that is true briefly after an audio event from the AudioTrack it registers with
 * while enabled.
 */
using UnityEngine;

public class AudioCondition : Condition, IAudioObserver
{
    [SerializeField]
    private AudioTrack _track;
    private bool _audioEvent;

    protected virtual float Offset { get { return 0f; } }
	[SerializeField]
    private float _timeDelay = 0.1f;

    public void OnEnable()
    {
        _track.Register(this, Offset);
    }

    public void OnDisable()
    {
        _track.Remove(this,Offset);
    }
    
    public override bool Evaluate()
    {
        return _audioEvent;
    }

    protected void OnAudioEvent()
    {
        _audioEvent = true;
        // A callback handed to DelayExec with _timeDelay clears the flag again.
        this.DelayExec(_timeDelay, () => { _audioEvent = false; }, false, false);
    }
}
