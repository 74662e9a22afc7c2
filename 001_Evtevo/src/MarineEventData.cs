/*
 * Event payload pairing a MarineManager with a trigger count that defaults to one and stays
 * writable.
 */
using UnityEngine;

public class MarineEventData : EventData
{
	public MarineEventData(MarineManager manager, int triggersNeeded = 1)
	{
		Manager = manager;
		TriggersNedded = triggersNeeded;
	}
	
	public MarineManager Manager { get; private set; }
	public int TriggersNedded { get; set; }
}
