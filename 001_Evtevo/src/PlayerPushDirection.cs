/*
 * Launches the player along a fixed inspector direction and adds a drag force curve.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlayerPushDirection : Action
{
    [SerializeField]
    private float _jumpToVelocity;
    [SerializeField]
    private AnimationCurve _dragForce;

    [SerializeField]
    private Vector3 _direction;

    public override void Trigger()
    {
        // Writes to the serialized field itself, so the y component stays zero after the first
        // trigger.
        _direction.y = 0f;

        // The vector is passed without normalizing it.
        PlayerInteractions.Instance.SetExternalJumpVelocity(_direction, _jumpToVelocity);
        PlayerInteractions.Instance.AddDragForce(gameObject, _dragForce);
    }
}
