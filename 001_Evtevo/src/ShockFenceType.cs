// The game's own shock fence kinds (missing from the first commit), written from ShockFenceTrigger, ShockFenceEventData and ShockFenceActivator.

/// <summary>
/// Static fences switch their idle shock; Dynamic ones switch the shock that fires on notes.
/// </summary>
public enum ShockFenceType
{
    Static,
    Dynamic
}
