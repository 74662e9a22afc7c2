/*
 * Stops the player, places it beside this object facing the target, then launches it toward the
 * target with a drag force.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlayerPushTowardsTarget : Action
{
    [SerializeField]
    private float _jumpToVelocity;
    [SerializeField]
    private AnimationCurve _dragForce;
    [SerializeField]
    private Transform _target;

    public Transform Target
    {
        get { return _target; }
    }

    private void Start()
    {

    }

    /// <summary>
    /// Draws a blue sphere at the target in the editor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (Target != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(Target.position, .3f);
        }
    }

    public override void Trigger()
    {
        // Only the horizontal offset to the target is used.
        var direction = Target.position - transform.position;
        direction.y = 0;

        // Stopping first keeps leftover velocity from mixing with the launch.
        PlayerInteractions.Instance.StopPlayer();

        var targetPosition = transform.position;
        targetPosition.y = 0;
        // Example: this object at (2,5,0) and target at (6,1,0) give direction (4,0,0), so the
        // player goes to (3,0,0).
        PlayerInteractions.Instance.TeleportPlayerInstantly(targetPosition + direction.normalized);

        // The direction is not normalized here, unlike the teleport offset.
        PlayerInteractions.Instance.SetExternalJumpVelocity(direction, _jumpToVelocity);
        PlayerInteractions.Instance.AddDragForce(gameObject, _dragForce);
    }
}
