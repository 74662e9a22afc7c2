/*
 * Transitions out of the stroke state. The attack transition tries the dashes before a punch, and
 * the bounce-back transition uses the collision-angle threshold. Once the stroke's force has
 * finished, the player returns to idle, moves to paddle by holding action or by enough presses on
 * non-touch input, or swims with stick input. A new press before that restarts the stroke.
 */
using UnityEngine;

// Stroke state

public class HSMTStrokeAttack1 : HSMTBBBase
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
            // BatmanDash is only attempted when unlocked; ComboDash is tried next, then a punch.
            if (SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.BatmanDashUnlocked, false) &&Singleton<AttackControllerManager>.Instance.TriggerBatmanDash() )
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
                // Normal and None punches are dropped unless the standard attack allows another
                // hit; Dialog punches are always dropped.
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

public class HSMTStrokeBounceBack1 : HSMTBBBase
{
    [SerializeField]
    private float _bounceBackAngle = 100.0f;
    private void Start () 
    {
        TargetState = HSMBBStateBounceBack.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsCollisionDetected, this)
         && Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.CollisionAngle, this) > 180.0f - _bounceBackAngle / 2.0f)
        {
            return true;
        }
        return false;
    }
}

// Go to Idle
public class HSMTStrokeIdle1 : HSMTBBBase
{ 
    private void Start ()
    {
        TargetState = HSMBBStateIdle.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        // Needs only the force to be finished, with no input check.
        return HSMBBStateStroke.Instance.IsForceFinished();
    }
}

public class HSMTStrokePaddle1 : HSMTBBBase
{
    private void Start ()
    {
        TargetState = HSMBBStatePaddle.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {      
        // Returns false while this component is disabled; otherwise needs a finished stroke, a
        // held action button and paddle unlocked.
        return enabled && HSMBBStateStroke.Instance.IsForceFinished() && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonPressedAndUsable,this) && SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.PaddleUnlocked, false);
    }
}

public class HSMTStrokePaddle2 : HSMTBBBase
{
    [SerializeField]
    private int _timesStrokeButtonPressed = 2;
    private void Start ()
    {
        TargetState = HSMBBStatePaddle.Instance;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {
        // On touch this route is closed, so among these transitions touch players reach paddle
        // only through HSMTStrokePaddle1.
        if (InputDeviceManager.IsTouch)
        {
            return false;
        }

        // With the default of 2, the stroke state must have counted two or more presses.
        return enabled && HSMBBStateStroke.Instance.IsForceFinished() && HSMBBStateStroke.Instance.TimesButtonPressed >= _timesStrokeButtonPressed && SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.PaddleUnlocked, false);
    }
}

public class HSMTStrokeStroke1 : HSMTBBBase
{
    private void Start () 
    {
        TargetState = HSMBBStateStroke.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        // Restarts the stroke on a fresh press while the stroke permits switching and has counted
        // at most one press; from the second counted press on, only HSMTStrokePaddle2 uses the
        // count.
        return HSMBBStateStroke.Instance.CanSwitch() 
        && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate,this) 
        && HSMBBStateStroke.Instance.TimesButtonPressed <= 1;
    }
}

public class HSMTStrokeSwim1 : HSMTBBBase
{
    private void Start () 
    {
        TargetState = HSMBBStateSwim.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        // Swim needs the finished force and stick input past _joystickMovementThreshold.
        return HSMBBStateStroke.Instance.IsForceFinished() 
        && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector,this).sqrMagnitude > _joystickMovementThreshold;
    }
}
