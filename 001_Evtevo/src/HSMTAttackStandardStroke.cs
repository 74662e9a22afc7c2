/*
 * Targets HSMBBStateStroke from the standard attack when the stroke is unlocked, the action button
 * is pressed and the stick is pushed far enough.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackStandardStroke : HSMTBBBase 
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
        // The unlock setting is read first, with false passed in, so no input is polled while the
        // stroke is locked. The direction's squared length must then exceed the threshold; for
        // example, (0.5, 0, 0) gives 0.25.
        return (SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.StrokeUnlocked, false)) &&
                Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate, this) &&
                Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
