/*
 * Targets HSMBBStateFreeze and triggers whenever the polling station reports the Freeze flag.
 */
using UnityEngine;

public class HSMTCommonFreeze1 : HSMTBBBase 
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
        TargetState = HSMBBStateFreeze.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // HSMTFreezeIdle1 reads the same flag negated, so the way out toward idle depends on this
        // flag being cleared.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this);
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
