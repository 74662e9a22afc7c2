/*
 * Targets HSMBBStateIdle and triggers when the ComboDash state raises its Interupted flag.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboDashIdle : HSMTBBBase 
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
        // An interrupted ComboDash goes to idle here, while the interrupted BatmanDash leads to
        // swim. No input is read.
        return HSMBBStateAttackComboDash.Instance.Interupted;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
