/*
 * Targets HSMBBStateHurt and triggers whenever the polling station reports Hurt.
 */
using UnityEngine;

public class HSMTCommonHurt1 : HSMTBBBase 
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
        TargetState = HSMBBStateHurt.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // HSMTHurtIdle tests the same flag negated, so Hurt being true leads here, and its
        // clearing is what the idle check waits for.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Hurt, this);
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
