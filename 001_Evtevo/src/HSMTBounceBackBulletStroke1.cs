/*
 * Targets HSMBBStateStroke when the action button is pressed, the stick is pushed past the
 * threshold and the stroke is unlocked.
 */
using InputKit;
using UnityEngine;

public class HSMTBounceBackBulletStroke1 : HSMTBBBase 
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
        // Input is polled before the unlock setting is read, so both inputs are polled even while
        // the stroke is locked. No stun time is waited for; a stick of (0.5, 0, 0) gives 0.25
        // squared.
        return (Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate, this) &&
                Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold &&
               (SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.StrokeUnlocked, false)));
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
