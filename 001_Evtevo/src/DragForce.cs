/*
 * Moves a time cursor from the curve's first key toward its last key, returning the curve value
 * until the cursor passes the end and zero afterwards.
 */
using UnityEngine;

internal class DragForce
{
    private readonly AnimationCurve _forceMagnitude;

    private float _currentTime;
    private float _endTime;

    public DragForce(AnimationCurve forceMagnitude)
    {
        _forceMagnitude = forceMagnitude;

        // Requires the curve to have at least one key.
        _currentTime = _forceMagnitude.keys[0].time;
        _endTime = _forceMagnitude.keys[_forceMagnitude.length - 1].time;
    }

    public bool ForceExpired { get; private set; }

    public float GetCurrentForceMagnitude()
    {
        if(ForceExpired)
            return 0f;
        
        return _forceMagnitude.Evaluate(_currentTime);
    }

    public void UpdateForce(float deltaTime)
    {
        _currentTime += deltaTime;
        if (_currentTime > _endTime)
        {
            ForceExpired = true;
        }
    }
}
