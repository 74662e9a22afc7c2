/*
 * Drives a spline mover every frame. It advances the mover by speed times frame time, and jumps to
 * _pos whenever that inspector value changes within 0 to 1.
 */
using System;
using UnityEngine;

public class TestSplineMover : MonoBehaviour
{
    [SerializeField] private MiveRix.SplineMover _splineMover;
    
    [SerializeField] private float _speed = 1f;
    [SerializeField] private float _pos = -1f;
    private float _lastPos;
    
    
    // Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update () {
        
        // A speed of zero skips advancing.
        if(Math.Abs(_speed) > float.Epsilon)
        {
            _splineMover.UpdatePosNormalizedTotal(Time.deltaTime * _speed);
        }

        // Values outside 0 to 1, such as the default -1, turn jumping off, and _lastPos keeps an
        // unchanged value from being reapplied every frame.
        if (_pos >= 0f && _pos <= 1f && Math.Abs(_lastPos - _pos) > float.Epsilon)
        {
            _lastPos = _pos;
            _splineMover.SetPosNormalizedTotal(_pos);
        }
	    
	}
}
