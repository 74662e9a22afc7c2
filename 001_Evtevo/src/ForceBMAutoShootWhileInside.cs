/*
 * While the player stands inside this trigger, the gun is forced to keep shooting, and leaving the
 * trigger stops it. A player who is dead on entry does not start it.
 */
using UnityEngine;

public class ForceBMAutoShootWhileInside : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
		// Puts this object on the PlayerTrigger layer, so the physics layer settings decide which
		// colliders reach these trigger callbacks.
		gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == PlayerInteractions.Instance.Player 
		&& !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(
			PlayerValuesPollingTypeBool.IsDead, this))
		{
			BeatmobileGunOverheatProtection.Instance.ForceShoot(true);
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Exit has no death check, so the player leaving always ends forced shooting.
		if (other.gameObject == PlayerInteractions.Instance.Player)
		{
			BeatmobileGunOverheatProtection.Instance.ForceShoot(false);
		}
	}
}
