/*
 * Targets HSMBBStateIdle and triggers once the BatmanDash finish state's StateTimeRemaining has
 * run out, with no input involved.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashFinishIdle1 : HSMTBBBase 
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
        TargetState = HSMBBStateIdle.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion


    public override bool IsTriggered()
    {
        // Uses <= so that a timer stepping past zero, for example from 0.01 to -0.01 in one
        // update, still counts as expired.
        return (HSMBBStateAttackBatmanDashFinish.Instance.StateTimeRemaining <= 0);
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
