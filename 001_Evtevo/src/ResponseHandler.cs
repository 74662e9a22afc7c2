// The game's own event response callback (missing from the first commit), written from EventHandler, EventListener and EventTrigger.

/// <summary>
/// The answer channel passed with an EventHandler event; EventTrigger.OnTriggerResponse is its target.
/// </summary>
public delegate void ResponseHandler(UnityEngine.Event sender, EventData data);
