/*
 * Action that acts only in the Beatmobile state, setting an external jump velocity directed from
 * this object toward the player and registering a drag curve keyed by this object.
 */
using UnityEngine;

/// <summary>
/// Beatmoblie Trigger Action
/// </summary>
public class BeatmobilePushRadial : Evtevo.TriggerSystem.Action {
	[SerializeField] private float _jumpToVelocity;
    [SerializeField] private AnimationCurve _dragForce = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));

    public override void Trigger()
    {
        if (PlayerInteractions.Instance.State == PlayerState.Beatmobile)
        {
            Vector3 dir = PlayerInteractions.Instance.Player.transform.position - transform.position;
            dir.Normalize();
            // Y is cleared after normalizing, so a height difference shortens the flat part:
            // (3,4,0) becomes (0.6,0.8,0) and then (0.6,0,0).
            dir.y = 0f;
            PlayerInteractions.Instance.SetExternalJumpVelocity(dir, _jumpToVelocity);
            PlayerInteractions.Instance.AddDragForce(this.gameObject, _dragForce);
        }
    }


}
