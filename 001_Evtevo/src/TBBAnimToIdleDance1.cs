/*
 * Moves from default idle to the first dance once the default idle has counted at least
 * _changeOnBeatNumber beats. That is 4 unless set in the inspector. The player must also be idle
 * and carrying no pickup.
 */
using UnityEngine;

public class TBBAnimToIdleDance1 : TBBAnimBase
{
    [SerializeField]
    private int _changeOnBeatNumber = 4;

    private void Start()
    {
        TargetState = HSMBBAnimationStateIdleDance1.Instance;
    }

    public override bool IsTriggered()
    {
        return HSMBBAnimationStateIdleDefault.Instance.CurrentBeat >= _changeOnBeatNumber && Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateIdle.Instance && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this);
    }
}
