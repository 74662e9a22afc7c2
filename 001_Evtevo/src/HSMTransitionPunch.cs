/*
 * Transitions out of the standard attack state, based on its remaining time.
 */
using UnityEngine;

// Punch state

public class HSMTPunchIdle : HSMTBBBase
{ 
    private void Start ()
    {
        TargetState = HSMBBStateIdle.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        // && binds tighter than ||, so idle fires when the attack time is up, or earlier when a
        // next hit is allowed and attack is pressed again.
        return (HSMBBStateAttackStandard.Instance.StateTimeRemaining <= 0.0f
        || HSMBBStateAttackStandard.Instance.AllowNextHit 
        && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsable,this));
    }
}

public class HSMTPunchSwim : HSMTBBBase
{  
    private void Start ()
    {
        TargetState = HSMBBStateSwim.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        // Swim waits for the attack to finish and needs stick input past the threshold.
        return (HSMBBStateAttackStandard.Instance.StateTimeRemaining <= 0.0f  
        && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector,this).sqrMagnitude > _joystickMovementThreshold);
    }
}
