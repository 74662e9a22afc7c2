/*
 * Runs the trigger on each frame where the primary action button reports down.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnActionButtonDown : Trigger {
	void Update () {
	    if (InputDeviceManager.IsPrimaryActionButtonDown()) {
	        Run();
	    }
	}
}
