/*
 * Result payloads that an attack target hands back through its callback, one subclass per attack
 * kind. Every variant except the empty one carries whether the hit counted and the target
 * GameObject, all set once in the constructor. The combo variants add the hit index and the hits
 * needed to destroy, and the combo dash variant also carries its AttackDataTriggerMode.
 */
using UnityEngine;

/// <summary>
/// Empty base type, so one callback signature can carry any of the variants below.
/// </summary>
public class AttackCallbackData : EventData
{
}

public class AttackCallbackDataNone : AttackCallbackData
{

}

public class AttackCallbackDataNormal : AttackCallbackData
{
	public AttackCallbackDataNormal(bool successfulHit, GameObject target)
	{
		SuccessfulHit = successfulHit;
		Target = target;
	}
	
	public bool SuccessfulHit { get; private set; }
	public GameObject Target { get; private set; }
}

public class AttackCallbackDataCombo : AttackCallbackData
{
	/// <summary>
	/// currentComboHit is the count before this hit is added, as SoundStationParasite passes it, so
	/// the first hit reports 0.
	/// </summary>
	public AttackCallbackDataCombo(bool successfulHit, int currentComboHit, int comboHitsToDestroy, GameObject target)
	{
		SuccessfulHit = successfulHit;
		CurrentComboHit = currentComboHit;
		ComboHitsToDestroy = comboHitsToDestroy;
		Target = target;
	}
	
	public bool SuccessfulHit { get; private set; }
	public GameObject Target { get; private set; }
	
	public int CurrentComboHit { get; private set; }
	public int ComboHitsToDestroy { get; private set; }

	/// <summary>
	/// Formats all four values for logging; Target prints through GameObject's own ToString.
	/// </summary>
	public override string ToString()
	{
		return "AttackCallbackDataCombo::  Successful Hit: " + SuccessfulHit + " Current Combo Hit: " + CurrentComboHit + " Combo Hits To Destroy: " + ComboHitsToDestroy + " Target: " + Target;
	}
}

public class AttackCallbackDataBatman : AttackCallbackData
{
	public AttackCallbackDataBatman(bool successfulHit, GameObject target)
	{
		SuccessfulHit = successfulHit;
		Target = target;
	}
	
	public bool SuccessfulHit { get; private set; }
	public GameObject Target { get; private set; }
}

public class AttackCallbackDataComboDash : AttackCallbackData
{
	public AttackCallbackDataComboDash(bool successfulHit, int currentComboHit, int comboHitsToDestroy, AttackDataTriggerMode triggerMode, GameObject target)
	{
		SuccessfulHit = successfulHit;
		CurrentComboHit = currentComboHit;
		ComboHitsToDestroy = comboHitsToDestroy;
		TriggerMode = triggerMode;
		Target = target;
	}
	
	public bool SuccessfulHit { get; private set; }
	public GameObject Target { get; private set; }
	
	public int CurrentComboHit { get; private set; }
	public int ComboHitsToDestroy { get; private set; }
	public AttackDataTriggerMode TriggerMode { get; private set; }
}
