/// <summary>
/// Empty base type handed through trigger calls; receivers cast it to the payload they expect, such
/// as ShotPerformedData.
/// </summary>
public class EventData {}
