/*
 * Reports the player's polled IsBullet value directly.
 */
using UnityEngine;

public class IsBeatbuddyBullet : Condition
{
    public override bool Evaluate()
    {
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsBullet, this);
    }
}
