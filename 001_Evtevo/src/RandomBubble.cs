/*
 * A bubble that drifts in the local XZ plane along the emitter's direction with random jitter,
 * then pops on a beat once its lifetime has run out.
 */
using System;
using Invert.Data;
using MiveRix;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomBubble : Bubble
{
    [SerializeField] private float _speed = 1f;
    [SerializeField] private float _timeToLive = 2f;
    [SerializeField] private float _popOffset;
    [SerializeField] private int _popOnWhichBeat;

    private RandomBubbleEmitter _emitter;
    private Vector2 _velocity;
    private float _timeLeft;


    private void Start()
    {
        _emitter = BaseEmitter as RandomBubbleEmitter;
        _timeLeft = _timeToLive;
    }

    public void OnEnable()
    {
        if (this.FirstTimeOnEnableCall<RandomBubble>()) return;

        AudioSequencer.AddBeatEvent(OnAudioBeat);
        _timeLeft = _timeToLive;
    }

    public void OnDisable()
    {
        AudioSequencer.RemoveBeatEvent(OnAudioBeat);
        SetForDestruction = false;
    }

    private void FixedUpdate()
    {
        // Velocity accumulates the base direction plus jitter every step, but only its direction
        // is used, so each step moves exactly _speed in local XZ.
        _velocity += _emitter.Direction + Random.insideUnitCircle*_emitter.AmountOfRandomness;
        transform.localPosition += new Vector3(_velocity.x, 0, _velocity.y).normalized*_speed;
        _timeLeft -= Time.deltaTime;
    }

    public void OnAudioBeat(int beat)
    {
        // Nothing happens until the lifetime runs out; after that, the first beat divisible by
        // _popOnWhichBeat destroys the bubble, either at once or after _popOffset seconds.
        if (_timeLeft <= 0)
        {
            if (beat%_popOnWhichBeat == 0)
            {
                if (Math.Abs(_popOffset) < float.Epsilon)
                {
                    ForceDestruction(DestroyReason.Other);
                }
                else
                {
                    this.DelayExec(_popOffset,() => ForceDestruction(DestroyReason.Other));
                }
            }
        }
    }

    
}
