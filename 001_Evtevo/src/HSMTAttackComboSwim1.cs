/*
 * Targets HSMBBStateSwim when the combo state has finished and the stick is pushed past the
 * movement threshold.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboSwim1 : HSMTBBBase 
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
        // The squared stick length is compared, so a direction of (0.6, 0.8, 0) counts as 1.0
        // against _joystickMovementThreshold. The direction is polled only after StateFinished is
        // true.
        return HSMBBStateAttackCombo.Instance.StateFinished && 
            Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
