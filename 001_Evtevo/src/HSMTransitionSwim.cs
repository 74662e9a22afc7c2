/*
 * Transitions out of swimming: an attack through the dashes or a punch, idle when the stick is
 * nearly centred, and stroke on a fresh action press once stroke is unlocked.
 */
using UnityEngine;

public class HSMTSwimAttack1 : HSMTBBBase
{
    private PlayerPollingStation _pollingStation;
    private void Start () 
    {
        _pollingStation = Singleton<PlayerPollingStation>.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        if(_pollingStation.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsableFixedUpdate,this)
            && !_pollingStation.PlayerValues.Get(PlayerValuesPollingTypeBool.AttackButtonUsed,this)
             && SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.PunchUnlocked, false))
        {
            // BatmanDash is gated by its unlock setting before TriggerBatmanDash is called;
            // ComboDash has no such gate here.
            if (SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.BatmanDashUnlocked, false) && Singleton<AttackControllerManager>.Instance.TriggerBatmanDash() )
            {
                TargetState = HSMBBStateAttackBatmanDash.Instance;
                return true;
            }
            if(Singleton<AttackControllerManager>.Instance.TriggerComboDash())
            {
                TargetState = HSMBBStateAttackComboDash.Instance;
                return true;
            }
            Vector3 direction = AttackDirection;
            AttackType type = Singleton<AttackControllerManager>.Instance.TriggerPunch(direction);

            // Combo always transitions and Dialog never does; Normal or None go to the standard
            // attack only if it allows the next hit.
            if (type == AttackType.Combo)
            {
                TargetState = HSMBBStateAttackCombo.Instance;
            }
            else if (type == AttackType.Dialog)
            {
                return false;
            }
            else if (type == AttackType.Normal || type == AttackType.None)
            {
                TargetState = HSMBBStateAttackStandard.Instance;
                if(!HSMBBStateAttackStandard.Instance.AllowNextHit)
                {
                    return false;
                }
            }
            return true;
        }

        return false;
    }
}

public class HSMTSwimIdle1 : HSMTBBBase
{
  
    private void Start () 
    {
        TargetState = HSMBBStateIdle.Instance;
    }
    
    // If it is true - change state
    public override bool IsTriggered()
    {
        // Uses strict less-than, so a squared magnitude exactly equal to the threshold triggers
        // neither this nor HSMTIdleSwim1, which needs greater-than.
        return Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector,this).sqrMagnitude < _joystickMovementThreshold;
    }
}

public class HSMTSwimStroke1 : HSMTBBBase
{
    private void Start () 
    {
        TargetState = HSMBBStateStroke.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        // Unlike HSMTIdleStroke1, this makes no CanMove check.
        return Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate,this) && SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.StrokeUnlocked, false);
    }
}
