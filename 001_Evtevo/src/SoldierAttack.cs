/*
 * Orders the soldier group to attack either when triggered or when the player's object enters this
 * object's trigger collider.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SoldierAttack : Action
{
	[SerializeField] 
    private SoldierGroupManager _groupManager;

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == PlayerInteractions.Instance.Player)
		{
			_groupManager.Attack();
		}
	}

	public override void Trigger()
	{
		_groupManager.Attack();
	}
}
