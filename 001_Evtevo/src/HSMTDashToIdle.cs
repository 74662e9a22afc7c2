/*
 * Targets HSMBBStateIdle and triggers once the BatmanDash state reports DashTargetHit.
 */
using InputKit;
using UnityEngine;

public class HSMTDashToIdle : HSMTBBBase 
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
        // The same flag also drives HSMTAttackBatmanDashBatmanDashFinish1 and, together with a
        // stick check, HSMTDashToSwim1. This one reads no input.
        return HSMBBStateAttackBatmanDash.Instance.DashTargetHit;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
