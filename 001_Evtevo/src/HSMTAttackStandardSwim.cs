/*
 * Targets HSMBBStateSwim once the standard attack's StateTimeRemaining is at or below zero and the
 * stick is pushed.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackStandardSwim : HSMTBBBase 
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
        TargetState = HSMBBStateSwim.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion


    public override bool IsTriggered()
    {
        // While time is left, the direction is never polled. After that, a direction of (0, 0.3,
        // 0) gives a squared length of 0.09 to compare with _joystickMovementThreshold.
        return HSMBBStateAttackStandard.Instance.StateTimeRemaining <= 0 && 
            Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
