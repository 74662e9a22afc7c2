/*
 * Fires the trigger each time this object's renderer becomes visible to a camera.
 */
using Evtevo.TriggerSystem;
using UnityEngine;


public class OnVisible : Trigger 
{
	void OnBecameVisible()
	{
			Run();
	}
}
