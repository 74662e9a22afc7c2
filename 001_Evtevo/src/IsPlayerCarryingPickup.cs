/*
 * Condition that polls the player's CarryingPickup flag through PlayerPollingStation, passing
 * itself as the caller.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsPlayerCarryingPickup : Condition
{
    public override bool Evaluate()
    {
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this);
    }
}
