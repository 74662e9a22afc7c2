/*
 * Targets HSMBBStateSwim and triggers purely on the BatmanDash finish state's StateTimeRemaining
 * reaching zero or below.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashFinishSwim : HSMTBBBase 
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
        // Unlike the stroke and attack checks that share this timer test, no input is needed here,
        // so an expired timer alone gives true.
        if (HSMBBStateAttackBatmanDashFinish.Instance.StateTimeRemaining <= 0)
        {
            return true;
        }
        return false;

    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
