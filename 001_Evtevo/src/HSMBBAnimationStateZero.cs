/*
 * Root animation state that counts audio beats and the time since the last one, and advances the
 * state machine every frame from Update. Other animation states read Beats and TimeSinceLastBeat
 * to line their clips up with the music.
 */
using UnityEngine;

public class HSMBBAnimationStateZero : HSMBBAnimationStateBase<HSMBBAnimationStateZero>
{
    private float _timeSinceLastBeat;

    private int _beats;

    public int Beats
    {
        get
        {
            return _beats;
        }
    }

    public float TimeSinceLastBeat
    {
        get
        {
            return _timeSinceLastBeat;
        }
    }

    public override void Start()
    {
        base.Start();
        AudioSequencer.AddBeatEvent(OnAudioBeat);
    }

    private void Update()
    {
        _timeSinceLastBeat += Time.deltaTime;
        UpdateStateMachine();
    }

    public void OnAudioBeat(int beat)
    {
        _timeSinceLastBeat = 0f;
        _beats++;
    }
}
