/*
 * Holds one force on the player: either a direction times a constant magnitude that never expires,
 * or a direction scaled by a curve sampled across its keyed time span, which yields zero once the
 * span ends.
 */
using UnityEngine;

internal class ExternalForce
{
    private readonly ForceType _forceType;
    private readonly AnimationCurve _forceMagnitude;
    private readonly float _forceMagnitudeConstant;
    private Vector3 _forceDirection;

    private float _currentTime;
    private float _endTime;

    public ExternalForce(Vector3 forceDirection, AnimationCurve forceMagnitude)
    {
        _forceType = ForceType.TimeDependent;
        _forceDirection = forceDirection;
        _forceMagnitude = forceMagnitude;

        ForceExpired = false;

        // Sampling starts at the first key; keys at 0 and 0.5 give a force that expires on the
        // first update past 0.5 seconds.
        _currentTime = _forceMagnitude.keys[0].time;
        _endTime = _forceMagnitude.keys[_forceMagnitude.length - 1].time;
    }

    public ExternalForce(Vector3 forceDirection, float forceMagnitude)
    {
        _forceType = ForceType.Constant;
        _forceDirection = forceDirection;
        _forceMagnitudeConstant = forceMagnitude;

        ForceExpired = false;
    }

    public bool ForceExpired { get; private set; }

    public ForceType ForceType
    {
        get { return _forceType; }
    }

    public void InverseForceDirection()
    {
        _forceDirection *= -1;
    }

    public Vector3 GetCurrentForce()
    {
        // Constant forces return early, so expiry and the UpdateForce timer have no effect on
        // them.
        if (_forceType == ForceType.Constant)
            return _forceDirection * _forceMagnitudeConstant;

        if (ForceExpired)
            return Vector3.zero;
        
        return _forceDirection * _forceMagnitude.Evaluate(_currentTime);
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
