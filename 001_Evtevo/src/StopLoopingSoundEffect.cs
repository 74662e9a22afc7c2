/*
 * Stops a looping sound effect component when triggered, either right away or after the delay when
 * it is positive.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class StopLoopingSoundEffect : Action
{
    [SerializeField]
    private PlayLoopedSoundEffect _playSoundEffect;

    [SerializeField]
    private float _delay;

    public override void Trigger()
    {
        if (_delay > 0)
            this.DelayExec(_delay, () => _playSoundEffect.Stop());
        else
            _playSoundEffect.Stop();
    }
}
