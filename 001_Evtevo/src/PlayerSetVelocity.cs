/*
 * Sets the vehicle's jump velocity toward a target transform.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlayerSetVelocity : Action
{
    [SerializeField]
    private float _speed;
    [SerializeField]
    private Transform _target;

    private Vector3 _direction;

    public override void Trigger()
    {
        // Includes height and is not normalized, so the full offset is passed.
        _direction = _target.position - BB_Vehicle.Instance.transform.position;

        BB_Vehicle.Instance.SetInputJumpVelocity(_direction, _speed);
    }
}
