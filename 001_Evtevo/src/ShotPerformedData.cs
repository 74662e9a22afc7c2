/*
 * Event payload carrying a shot's damage as a float.
 */
using UnityEngine;

public class ShotPerformedData : EventData
{
	public float Damage;

	public ShotPerformedData(float damage)
	{
		Damage = damage;
	}
}
