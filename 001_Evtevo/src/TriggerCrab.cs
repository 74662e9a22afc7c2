/*
 * Each Trigger call alternates between telling the crab the player is near and telling it the
 * player is no longer near, starting with near.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class TriggerCrab : Action {

	[SerializeField] private Crab _crab;
	private bool _inside;
	
	/// <summary>
	/// Triggers the action's effect
	/// </summary>
	public override void Trigger() {
		if(!_inside) {
			_crab.DoTriggerPlayerNear();
		}
		else {
			_crab.DoTriggerPlayerNoLongerNear();
		}

		_inside = !_inside;
	}
}
