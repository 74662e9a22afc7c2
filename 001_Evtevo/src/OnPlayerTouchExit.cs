/*
 * Fires whenever any collider leaves this trigger on the PlayerTrigger layer.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class OnPlayerTouchExit : Trigger {

	private void Start()
	{
		gameObject.layer=LayerMask.NameToLayer("PlayerTrigger");
	}

	private void OnTriggerExit(Collider other) {
        Run();
    }
}
