/*
 * Event payload holding a fence state, fence type and calling object.
 */
using UnityEngine;

public class ShockFenceEventData : EventData
{
	public ShockFenceState State;
	public ShockFenceType Type;
	public GameObject Caller;
}
