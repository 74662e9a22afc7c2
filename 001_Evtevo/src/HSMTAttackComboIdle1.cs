/*
 * Targets HSMBBStateIdle and triggers once the combo state reports StateFinished.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboIdle1 : HSMTBBBase 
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
        // No stick check is made, so any finished combo qualifies; the swim variant adds a
        // direction test on top.
        return HSMBBStateAttackCombo.Instance.StateFinished;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
