/*
 * Targets HSMBBStateSwim when the ComboDash finish state's time is up and the stick is being
 * pushed.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboDashFinishSwim1 : HSMTBBBase 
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
        // The timer is checked first, and only then is the direction polled. Its squared length
        // must exceed _joystickMovementThreshold; for example, (0, 0.5, 0) gives 0.25.
        return HSMBBStateAttackComboDashFinish.Instance.StateTimeRemaining <= 0 && 
            Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold;
    }
	#region private

	#endregion


	#region protected
	#endregion
	#endregion
}
