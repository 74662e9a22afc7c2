/*
 * Compares the player's movement direction with the highlight's forward axis, returning false when
 * their dot product exceeds FacingTowardsAngle and true otherwise.
 */
using UnityEngine;

public class IsPlayerFacingTowards : Condition {

	[SerializeField]
	private ToggleTargetHighlight _toggleTargetHighlight;

	public override bool Evaluate()
	{
		if (_toggleTargetHighlight == null)
		{
			Debug.LogError("Facing Towards Condition ToggleTargetHighlight not set: ", gameObject);
			return false;
		}

		var velocity = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Velocity, this);
		// A zero velocity normalizes to a zero vector, which gives a dot product of 0.
		var dotProduct = Vector3.Dot(velocity.normalized, _toggleTargetHighlight.transform.forward);

		if (dotProduct > _toggleTargetHighlight.FacingTowardsAngle)
		{
			return false;
		}

		return true;
	}
}
