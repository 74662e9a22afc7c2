/*
 * A bubble source that can swap between configured sets of spline, gate and socket; Awake applies
 * the first set.
 */
using System;
using Evtevo.TriggerSystem;
using UnityEngine;

public class MultiBubbleSource : BubbleSource
{
    [SerializeField]
    private Multis[] _splineGateCombos;

    private void Awake()
    {
        Switch(0);
    }

    /// <summary>
    /// The index must be in range. The spline, end gate, stream-broken target and socket are
    /// swapped together; bubbles read the spline in Initialise, so the switch affects only bubbles
    /// initialised after it.
    /// </summary>
    public void Switch(int index)
    {
        var settings = _splineGateCombos[index];
        _directedBubbleEmitter.SplinePath = settings.Curve;
        _directedBubbleEmitter.OnSplineEnd = settings.Gate;
        _onStreamBroken = settings.Gate;
        Socket = settings.Socket;
    }
}

[Serializable]
public class Multis
{
    [SerializeField]
    public BezierCurve Curve;
    [SerializeField]
    public GameObject Gate;
    [SerializeField]
    public SnareSocket Socket;
}
