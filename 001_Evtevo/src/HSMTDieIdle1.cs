/*
 * Targets HSMBBStateIdle and triggers as soon as the polling station stops reporting IsDead.
 */
using UnityEngine;

public class HSMTDieIdle1 : HSMTBBBase 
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
        // This is the mirror of HSMTHurtDie1, which triggers on IsDead being true. No timer is
        // waited for, so the result follows the flag directly.
        return (!Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this));
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
