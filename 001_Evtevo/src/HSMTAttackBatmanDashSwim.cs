/*
 * Targets HSMBBStateSwim and triggers when the BatmanDash state reports Interupted, logging each
 * positive check.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashSwim : HSMTBBBase 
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
        // The flag is read once into a local, so the logged value and the returned value come from
        // the same read.
        var interupted = HSMBBStateAttackBatmanDash.Instance.Interupted;
        // Logs on every call that finds the flag true, not only on the first one.
        if (interupted) Debug.Log("Batman Dash Interrupted");
        return interupted;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
