/*
 * When triggered while the player carries a pickup, forces a drop and pushes the dropped pickup
 * with _jumpVelocity if it has a ForcePush component.
 */
using State;
using Evtevo.TriggerSystem;
using UnityEngine;

public class BounceBackAndForceDropPickup : Action
{
	#region Inspector

    [SerializeField]
    private float _jumpVelocity;

	#endregion

	public override void Trigger()
    {
		if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this))
		{
			Pickup carriedPickup = (Pickup)Singleton<PlayerPollingStation>.Instance.CarriedPickup;
			ForcePush forcePush = carriedPickup.gameObject.GetComponent<ForcePush>();

			PlayerInteractions.Instance.DropPickupForced();
			if (forcePush == null)
				return;
			
			// The direction runs from this object to the pickup, so the push sends it away from
			// here.
			Vector3 direction = carriedPickup.transform.position - transform.position;

			forcePush.AddJumpVelocity(direction, _jumpVelocity);
		}
	}

}
