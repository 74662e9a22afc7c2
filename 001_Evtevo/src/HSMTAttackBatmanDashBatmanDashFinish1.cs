/*
 * Targets HSMBBStateAttackBatmanDashFinish, set in Start, and triggers once the BatmanDash state
 * reports that its dash hit a target.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashBatmanDashFinish1 : HSMTBBBase 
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
        TargetState = HSMBBStateAttackBatmanDashFinish.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // Reads the flag directly from the dash state's Instance. No input is polled, so the
        // result depends only on that state.
        return HSMBBStateAttackBatmanDash.Instance.DashTargetHit;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
