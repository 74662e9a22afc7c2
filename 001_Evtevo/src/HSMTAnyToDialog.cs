/*
 * Sets TargetState to the Instance of HSMBBStateDialog in Start, and answers IsTriggered from two
 * polling-station flags about dialog and possession.
 */
using InputKit;
using UnityEngine;

public class HSMTAnyToDialog : HSMTBBBase 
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
        TargetState = HSMBBStateDialog.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // Possession overrides the dialog flag: IsInDialog true with Possessed true still returns
        // false. The second flag is read only when the first is true.
        return (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, this) && 
                !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Possessed, this));
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
