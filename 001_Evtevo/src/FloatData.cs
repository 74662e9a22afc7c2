/*
 * Event payload carrying a single float value fixed at construction.
 */
using UnityEngine;

public class FloatData : EventData
{
	public FloatData(float value)
	{
		Value = value;
	}
	
	public float Value { get; private set; }
}
