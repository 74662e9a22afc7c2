// The game's own shock fence states (missing from the first commit), written from ShockFenceTrigger, ShockFenceEventData and ShockFenceActivator.

public enum ShockFenceState
{
    On,
    Off
}
