/*
 * Targets HSMBBStateIdle and triggers once the ComboDash finish state's StateTimeRemaining has
 * reached zero or gone below it.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboDashFinishIdle1 : HSMTBBBase 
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
        // No input is checked here, unlike the swim variant, which also needs the stick pushed
        // past the movement threshold.
        return HSMBBStateAttackComboDashFinish.Instance.StateTimeRemaining <= 0;
    }


	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
