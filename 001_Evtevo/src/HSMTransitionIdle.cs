/*
 * Transitions out of the idle state, each polled through IsTriggered and naming its target in
 * TargetState. The attack transition picks a dash or punch target from the attack direction and
 * AttackControllerManager. Stroke and swim fire on the action button or stick input when the
 * player can move and, for stroke, once stroke is unlocked.
 */
using UnityEngine;

// State transitions

// Idle state

public class HSMTIdleAttack1 : HSMTBBBase
{
    private PlayerPollingStation _pollingStation;
    private bool _checkDash;
    private void Start () 
    {
        _pollingStation = Singleton<PlayerPollingStation>.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        if(_pollingStation.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsableFixedUpdate,this)
        && !_pollingStation.PlayerValues.Get(PlayerValuesPollingTypeBool.AttackButtonUsed,this)
        && SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.PunchUnlocked,false))
        {  
            _checkDash = false;  
            Vector3 direction = AttackDirection;
            // A squared stick magnitude over 0.2 (a length of about 0.45) allows a dash; otherwise
            // the punch falls back to the side the animation faces.
            if(direction.sqrMagnitude > 0.2f)
            {
                _checkDash = true;
            }
            else if(_pollingStation.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this))
            {
                direction = Vector3.right;
            }
            else
            {
                direction = Vector3.left;
            }

            if(_checkDash)
            {
                // Dash attempts come first; if neither dash triggers, the code falls through to a
                // punch in the same direction.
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
            }
            AttackType type = Singleton<AttackControllerManager>.Instance.TriggerPunch(direction);
            if (type == AttackType.Combo)
            {
                TargetState = HSMBBStateAttackCombo.Instance;
            }
            else if (type == AttackType.Dialog)
            {
                // A Dialog result returns false, so no transition happens.
                return false;
            }
            else if (type == AttackType.Normal || type == AttackType.None)
            {
                TargetState = HSMBBStateAttackStandard.Instance;
                // Normal and None punches go to the standard attack, but only when that state
                // allows the next hit.
                if(!HSMBBStateAttackStandard.Instance.AllowNextHit)
                {
                    return false;
                }
            }
            
            // A None result on touch input blocks the transition even when the standard attack
            // would allow it; a Combo result on touch still transitions.
            if(type == AttackType.None && InputDeviceManager.IsTouch)
            {
                return false;
            }

            return true;
        }

        return false;
    }
}

public class HSMTIdleStroke1 : HSMTBBBase
{
    private void Start () 
    {
        TargetState = HSMBBStateStroke.Instance;
    }
    
    // If it is true - change state
    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate,this)
        && Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CanMove, this) 
        && SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.StrokeUnlocked, false);
    }
}


public class HSMTIdleSwim1 : HSMTBBBase
{
  
    private void Start () 
    {
        TargetState = HSMBBStateSwim.Instance;
    }
    
    // If it is true - change state
    public override bool IsTriggered()
    {
        
        // Moves to swimming once the stick's squared magnitude exceeds _joystickMovementThreshold
        // and movement is allowed.
        return Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector,this).sqrMagnitude > _joystickMovementThreshold
        && Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CanMove, this);
    }
}
