/*
 * Transitions out of the paddle state. The attack transition follows the shared pattern of dashes
 * before a punch, gating the BatmanDash on its unlock setting. The bounce-back transition fires on
 * a collision within a configurable angle. The swim transition fires once the action button stops
 * being used: on touch, as soon as it is not held; otherwise, after a fixed-timestep window passes
 * with no fresh press and no hold.
 */
using UnityEngine;

// Paddle state

public class HSMTPaddleAttack1 : HSMTBBBase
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
            // The unlock setting is read first, so TriggerBatmanDash is not called at all while
            // the dash is locked.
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

// State change for example if player was hit when he was on paddle state
public class HSMTPaddleBounceBack1 : HSMTBBBase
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

public class HSMTPaddleSwim1 : HSMTBBBase
{
    float _timeTemp = 0.0f;
    bool _wasStrokeButtonPressed = false;
    [SerializeField]
    float _timeToPressStrokeButtonDown = 0.2f;

    // If player press button ot often - he will have to wait to name leave Paddle state
    private int TimesButtonPressedDown {get; set;}

    private void Start ()
    {
        TargetState = HSMBBStateSwim.Instance;
        _wasStrokeButtonPressed = true;
         _timeTemp = _timeToPressStrokeButtonDown;
    }  

    // If it is true - change state
    public override bool IsTriggered()
    {      
        // Touch input skips the press-counting window and only checks whether the action button is
        // still held.
        if (InputDeviceManager.IsTouch)
        {
            return !Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonPressedAndUsable,this);
        }

        return !_wasStrokeButtonPressed;
    }

    public override void ExecuteTransitionAction()
    {
        base.ExecuteTransitionAction();
        // Resetting here, when the transition to swim runs, readies the latch and timer for the
        // next paddle visit.
        _wasStrokeButtonPressed = true;
        _timeTemp = _timeToPressStrokeButtonDown;
    }

    private void FixedUpdate()
    {
        // Counting runs only while paddle is the current state, so presses in other states are not
        // counted.
        if(Singleton<PlayerPollingStation>.Instance.CurrentState != HSMBBStatePaddle.Instance)
        {
            return;
        }
        
        if(Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate,this))
        {
            TimesButtonPressedDown++;
        }

        // With the default 0.2 s window and 0.02 s steps, the window closes after about ten steps.
        // If any press was counted or the button is held, the count clears and the window
        // restarts; otherwise the latch drops and swim can trigger.
        if((_timeTemp -= Time.deltaTime) < 0)
        {
            _timeTemp = _timeToPressStrokeButtonDown;
            if (TimesButtonPressedDown > 0 || Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonPressedAndUsable,this))
            {
                TimesButtonPressedDown = 0;
                return;
            }

            _wasStrokeButtonPressed = false;
        }
    }
}
