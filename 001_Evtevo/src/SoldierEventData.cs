/*
 * Serializable event payload carrying the SoldierManager given at construction.
 */
using UnityEngine;

[System.Serializable]
public class SoldierEventData : EventData
{
	public SoldierEventData(SoldierManager manager)
	{
		Manager = manager;
	}
	
	public SoldierManager Manager { get; private set; }
}
