/*
 * Targets HSMBBStateSwim when the BatmanDash state has hit its target and the stick is pushed past
 * the movement threshold.
 */
using InputKit;
using UnityEngine;

public class HSMTDashToSwim1 : HSMTBBBase 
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
        // The hit flag is checked first. A direction of (0, 0.5, 0) then gives a squared length of
        // 0.25 to compare with _joystickMovementThreshold.
        return HSMBBStateAttackBatmanDash.Instance.DashTargetHit && 
        Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
