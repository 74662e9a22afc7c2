using UnityEngine;

// Rotate state
public class HSMTRotateIdle1 : HSMTBBBase
{
    private void Start ()
    {
        TargetState = HSMBBStateIdle.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        // Returns to Idle as soon as the player is no longer attached to the rotating object.
        return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttachedToRotatableObject, this);
    }
}
