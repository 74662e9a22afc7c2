/*
 * Targets HSMBBStateStroke from the BatmanDash finish state. It needs the time to be up, the
 * action button pressed, the stroke unlocked, the stick pushed far enough and the player able to
 * move.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashFinishStroke : HSMTBBBase 
{

	#region Static

	#endregion
	#region Enums

	#endregion

	#region Interfaces

	#endregion


	#region Structs

	#endregion

	#region Classes

	#endregion
	#region Delegates

	#endregion
	#region Events

	#endregion

	#region Fields

	#endregion
	#region Properties

	#endregion
	#region Methods



    //----------------------- Unity Methods -------------------
    void Start()
    {
        TargetState = HSMBBStateStroke.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion


    public override bool IsTriggered()
    {
        // Checks stop at the first false one. sqrMagnitude skips the square root, so
        // _joystickMovementThreshold is compared in squared units; a direction of (0.3, 0.4, 0)
        // gives 0.25.
        return (HSMBBStateAttackBatmanDashFinish.Instance.StateTimeRemaining <= 0) &&
            (Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate, this) &&
              (SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.StrokeUnlocked, false)) &&
                Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold &&
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CanMove, this)
                );
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
