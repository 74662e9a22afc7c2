// The game's own trigger callback (missing from the first commit), written from its callers.

/// <summary>
/// How an action answers the trigger that fired it, e.g. an Attackable reporting an AttackCallbackData.
/// </summary>
public delegate void TriggerResponse(EventData data);
