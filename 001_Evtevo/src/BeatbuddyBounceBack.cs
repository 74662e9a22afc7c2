/*
 * Action that acts only while the player is in the Beatbuddy state, reporting an external
 * collision to CollisionDetectionBB with the override flag, bounce-back velocity and drag curve
 * passed through; the default drag curve is zero at both keys.
 */
using UnityEngine;

public class BeatbuddyBounceBack : Evtevo.TriggerSystem.Action {
	[SerializeField] private bool _overrideBounceBackValues = false;
	[SerializeField] private float _bounceBackVelocity;
	[SerializeField] private AnimationCurve _dragForce = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
    
	public override void Trigger()
	{
		if(PlayerInteractions.Instance.State == PlayerState.Beatbuddy)
		{
			// Normal points from this object toward the player's polled position, so the player is
			// sent away from it.
			Vector3 bounceBackNormal = (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this) - transform.position);
			CollisionDetectionBB.Instance.TriggerCollisionExternal(bounceBackNormal.normalized, _overrideBounceBackValues, _bounceBackVelocity, _dragForce);
		}
	}
}
