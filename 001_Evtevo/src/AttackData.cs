/*
 * Attack parameters, one subclass per attack kind, sent to targets as event data; Serializable
 * lets Unity edit their public fields in the inspector.
 */
using UnityEngine;

public class AttackData : EventData
{
}

[System.Serializable]
public class AttackDataNormal : AttackData
{
	public int Damage;
	public float HitCenterDistance;
	public float HitRadius;
	public float Delay;
}

[System.Serializable]
public class AttackDataCombo : AttackData
{
}

[System.Serializable]
public class AttackDataBatmanDash : AttackData
{
	public int Damage;
}

[System.Serializable]
public class AttackDataComboDash : AttackData
{
	public int Damage;
	public AttackDataTriggerMode TriggerMode;
}
