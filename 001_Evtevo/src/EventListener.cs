/*
 * Keeps a list of event triggers and subscribes OnEvent to each of them. Add subscribes at once
 * and Remove unsubscribes. OnDisable detaches every stored trigger, and OnEnable attaches them
 * again.
 */
using System.Collections.Generic;
using Evtevo.TriggerSystem;

public class EventListener : Action
{
	protected List<EventTrigger> EventTriggers = new List<EventTrigger>();
	
	/// <summary>
	/// Hook for subclasses; the base ignores every event.
	/// </summary>
	public virtual void OnEvent(EventTrigger sender, EventData data, ResponseHandler callback = null)
	{
	}

	public void Add(EventTrigger eventTrigger)
	{
		EventTriggers.Add(eventTrigger);
		eventTrigger.TriggerEvent += OnEvent;
	}

	public void Remove(EventTrigger eventTrigger)
	{
		EventTriggers.Remove(eventTrigger);
		eventTrigger.TriggerEvent -= OnEvent;
	}

	protected virtual void OnEnable()
	{
		foreach (EventTrigger eventTrigger in EventTriggers)
		{
			// Add has subscribed already; taking it off first keeps the handler on once.
			eventTrigger.TriggerEvent -= OnEvent;
			eventTrigger.TriggerEvent += OnEvent;
		}
	}

	protected virtual void OnDisable()
	{
		foreach (EventTrigger eventTrigger in EventTriggers)
		{
			eventTrigger.TriggerEvent -= OnEvent;
		}
	}
}
