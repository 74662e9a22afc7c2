/*
 * Transitions out of the movement state. The attack transition accepts either a fresh press or a
 * held attack button, then tries the two dashes before a punch. The other transitions jump to the
 * bounce-back, bullet, freeze or rotate state whenever the matching PlayerValues flag is set, with
 * targets fixed in Start.
 */
using UnityEngine;

// Movement state

public class HSMTMovementAttack : HSMTBBBase
{
    // If it is true - change state
    public override bool IsTriggered()
    {
        // Unlike the idle, paddle, stroke and swim attacks, this uses the non-FixedUpdate polls,
        // and a held button also qualifies.
        if(Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsable,this)  
        || Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonPressedAndUsable,this))
        {
            if(!Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttackButtonUsed,this) 
            && SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.PunchUnlocked, false))
            {
                Vector3 direction = AttackDirection;
                
                // Dashes are tried on every qualifying press, before any punch, regardless of
                // stick deflection.
                if (Singleton<AttackControllerManager>.Instance.TriggerBatmanDash())
                {
                    TargetState = HSMBBStateAttackBatmanDash.Instance;
                    return true;
                }
                else if(Singleton<AttackControllerManager>.Instance.TriggerComboDash())
                {
                    TargetState = HSMBBStateAttackComboDash.Instance;
                    return true;
                }
                else
                {
                    // Normal and None both map to the standard attack with no AllowNextHit gate
                    // here; only Dialog cancels the transition.
                    AttackType type = Singleton<AttackControllerManager>.Instance.TriggerPunch(direction);

                    if (type == AttackType.Combo)
                    {
                        TargetState = HSMBBStateAttackCombo.Instance;
                    }
                    else if (type == AttackType.Normal)
                    {
                        TargetState = HSMBBStateAttackStandard.Instance;
                    }
                    else if (type == AttackType.None)
                    {
                        TargetState = HSMBBStateAttackStandard.Instance;
                    }
                    else if (type == AttackType.Dialog)
                    {
                        return false;
                    }
                    return true;
                }
            }
        }

        return false;
    }
}

public class HSMTMovementBounceOff : HSMTBBBase
{ 
    private void Start ()
    {
        // The target is assigned in Start, so it depends on HSMBBStateBounceBack.Instance having
        // been set during an earlier Awake.
        TargetState = HSMBBStateBounceBack.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        // Reads the externally triggered collision flag rather than the plain collision flag that
        // the paddle and stroke bounce-backs read.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsCollisionDetectedExternalyTriggered, this);
    }
}

public class HSMTMovementBullet1 : HSMTBBBase
{ 
    private void Start ()
    {
        TargetState = HSMBBStateBullet.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsBullet, this);
    }
}

public class HSMTMovementFreeze1 : HSMTBBBase
{ 
    private void Start ()
    {
        TargetState = HSMBBStateFreeze.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this);
    }
}

public class HSMTMovementRotate : HSMTBBBase
{ 
    private void Start ()
    {      
        TargetState = HSMBBStateRotate.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        // Leaving rotate back to idle is handled by HSMTRotateIdle1, which tests the same flag
        // negated.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttachedToRotatableObject, this);
    }
}
