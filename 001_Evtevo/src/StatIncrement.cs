/*
 * IncrementStat adds a set amount to the user stat selected by the enum when triggered; LogStat's
 * trigger does nothing.
 */
using System;
using Evtevo.TriggerSystem;
using UnityEngine;
using Action = Evtevo.TriggerSystem.Action;

public class IncrementStat : Action
{
	[SerializeField]
	private Stats _stat;

	[SerializeField]
	private float _amount;

    public override void Trigger()
    {
		// Stats are not set up
		if (UserStats.Stats.Length <= (int)_stat)
			return;
		
        // The enum value is used directly as the array index.
        var stat = UserStats.Stats[(int)_stat];
        stat.Increment(_amount);
    }
}

public class LogStat : Action
{
	[SerializeField]
	private Stats _stat;

    public override void Trigger()
    {
        
    }
}
