/*
 * Event source that hands its own OnTriggerResponse to every subscriber as the reply callback.
 */
using UnityEngine;

public class EventTrigger : EventListener
{
	[HideInInspector]
	public EventHandler TriggerEvent;

	[HideInInspector]
	public ResponseHandler TriggerResponse;

	public void OnTriggerEvent(EventData data)
	{
		// The callback is reassigned on every call, so subscribers always receive this instance's
		// response handler.
		TriggerResponse = OnTriggerResponse;

		if (TriggerEvent != null)
		{
			TriggerEvent(this, data, TriggerResponse);
		}
	}

	public virtual void OnTriggerResponse(global::UnityEngine.Event sender, EventData data) { }
}
