/*
 * Trigger action that kills the marine named in MarineEventData. When set to Two, it first sets
 * TriggersNedded to 2 so Kill sees that value. Any other data logs an error.
 */
using System;
using Evtevo.TriggerSystem;
using UnitySteer.Behaviors;
using UnityEngine;

public class MarineKillAction : Evtevo.TriggerSystem.Action
{
    enum TriggersNeeded
    {
        One, 
        Two
    }

    [SerializeField]
    private TriggersNeeded _triggersNeeded = TriggersNeeded.One;

    public override void Trigger(EventData data)
    {
        MarineEventData marineEventData = data as MarineEventData;
        if (marineEventData != null)
        {
            // One leaves TriggersNedded as it arrived in the event data.
            if (_triggersNeeded == TriggersNeeded.Two)
            {
                marineEventData.TriggersNedded = 2;
            }

            marineEventData.Manager.Kill(marineEventData);
        }
        else
        {
            Debug.LogError("Wrong event Data, MarineEventData expected", gameObject);
        }

    }
}
