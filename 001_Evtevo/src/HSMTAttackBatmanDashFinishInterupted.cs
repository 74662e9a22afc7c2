/*
 * Targets HSMBBStateSwim, set in Start, and triggers as soon as the BatmanDash finish state raises
 * its Interupted flag.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashFinishInterupted : HSMTBBBase 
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
        // No timer or input is checked, so an interruption is answered on the first IsTriggered
        // call after the flag turns true.
        return HSMBBStateAttackBatmanDashFinish.Instance.Interupted;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
