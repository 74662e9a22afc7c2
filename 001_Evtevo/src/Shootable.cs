/*
 * Target with a health pool that is lowered by shot damage. It fires _onLostAllHealth once when
 * health first reaches zero and fires _onHit for every other shot.
 */
using System;
using Evtevo.TriggerSystem;
using UnityEngine;
using Action = Evtevo.TriggerSystem.Action;

public class Shootable : Action
{
	[SerializeField]
	private float _health;

	[SerializeField]
	private GameObject _onLostAllHealth;

	[SerializeField]
	private GameObject _onHit;

	private bool _allHealthLost;
    
	/// <summary>
	/// Setting health re-arms the one-time lost-all-health trigger.
	/// </summary>
	public float Health { get { return _health; } set { _health = value; _allHealthLost = false; } }

	public override void Trigger(EventData eventData)
	{
		ShotPerformedData shotPerformedData = eventData as ShotPerformedData;

		if (shotPerformedData != null)
		{
			_health -= shotPerformedData.Damage;
			// For example, with health 10 and damage 4, the shots go 6 and 2 to _onHit, then -2 to
			// _onLostAllHealth. Any further shot goes to _onHit again.
			if (_health <= 0 && !_allHealthLost)
			{
				_allHealthLost = true;
				TriggerUtility.Trigger(_onLostAllHealth, this);
			}
			else
			{
				TriggerUtility.Trigger(_onHit, this);
			}
		}
	}
}
