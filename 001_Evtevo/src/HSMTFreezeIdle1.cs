/*
 * Targets HSMBBStateIdle and triggers as soon as the polling station stops reporting Freeze.
 */
using InputKit;
using UnityEngine;

public class HSMTFreezeIdle1 : HSMTBBBase 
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
        // Tests the negation of the flag HSMTCommonFreeze1 triggers on. With no timer or input
        // check, it turns true on the first call after the flag clears.
        return (!Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this));
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
