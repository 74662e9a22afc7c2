/*
 * Action trigger that, when triggered, counts beats from the AudioSequencer and runs its targets
 * after _waitMinBeats of them.
 */
using Evtevo.TriggerSystem;
using UnityEngine;
using MiveRix;

public class DelayToNextBeat : ActionTrigger
{
    [SerializeField] private int _waitMinBeats;
    
    private int _currentBeat;
    
    public override void Trigger()
    {
        _currentBeat = 0;
        AudioSequencer.AddBeatEvent(OnBeatEvent);
    }
    
    private void OnDestroy()
    {
        // Unsubscribes so the sequencer does not call into a destroyed object.
        AudioSequencer.RemoveBeatEvent(OnBeatEvent);
    }
    
    private void OnBeatEvent(int beat)
    {
        _currentBeat++;
        // A value of 0 or 1 runs on the very next beat, and 2 runs on the second beat.
        if (_currentBeat >= _waitMinBeats)
        {
            _currentBeat = 0;
            AudioSequencer.RemoveBeatEvent(OnBeatEvent);
            Run();
        }
    }
}
