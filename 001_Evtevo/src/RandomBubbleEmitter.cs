/*
 * Serializable settings for random bubbles: jitter strength, seconds between emissions, and a
 * fixed base direction.
 */
using System;
using Evtevo;
using MiveRix;
using UnityEngine;

[Serializable]
public class RandomBubbleEmitter : BubbleEmitter
{
    [SerializeField]
    private float _amountOfRandomness;
    [SerializeField]
    private float _emittRate = 1.0f;

    /// <summary>
    /// Fixed at +y, which RandomBubble maps to the local z axis.
    /// </summary>
    private Vector2 _direction = new Vector2(0.0f, 1.0f);

    public float AmountOfRandomness
    {
        get { return _amountOfRandomness; }
    }

    public Vector2 Direction { get { return _direction; } }

    public float EmittRate { get { return _emittRate; } }
}
