/*
 * Targets HSMBBStateAttackComboDashFinish, set in Start, and triggers once the ComboDash state
 * reports that its dash hit a target.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboDashAttackComboDashFinish : HSMTBBBase 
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
        TargetState = HSMBBStateAttackComboDashFinish.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // Only that one flag is read; no input or timer on this object affects the result.
        return HSMBBStateAttackComboDash.Instance.DashTargetHit;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
