/*
 * Targets the Instance of HSMBBStateSuccessDance, set in Start, and answers IsTriggered directly
 * from the polling station's IsInSuccessDance flag.
 */
using InputKit;
using UnityEngine;

public class HSMTAnyToSuccessDance : HSMTBBBase 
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
        TargetState = HSMBBStateSuccessDance.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // No timer, input or current-state check is added, so the answer follows that single flag
        // on every call.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInSuccessDance, this);
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
