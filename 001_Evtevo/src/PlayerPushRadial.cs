/*
 * Pushes the player straight away from this object along the ground and adds a drag force.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlayerPushRadial : Action
{
    [SerializeField]
    private float _jumpToVelocity;
    [SerializeField]
    private AnimationCurve _dragForce;

    public override void Trigger()
    {
        var direction = PlayerInteractions.Instance.Player.transform.position - transform.position;
        // Normalizing before zeroing y shortens the horizontal part when there is height
        // difference. Example: offset (3,4,0) becomes (0.6,0.8,0), then (0.6,0,0).
        direction.Normalize();
        direction.y = 0;

        PlayerInteractions.Instance.SetExternalJumpVelocity(direction, _jumpToVelocity);
        PlayerInteractions.Instance.AddDragForce(gameObject, _dragForce);
    }
}
