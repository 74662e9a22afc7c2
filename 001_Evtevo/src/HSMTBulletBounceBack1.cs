/*
 * Targets HSMBBStateBounceBack and triggers from the polling station's IsCollisionDetected flag.
 */
using UnityEngine;

public class HSMTBulletBounceBack1 : HSMTBBBase 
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
        TargetState = HSMBBStateBounceBack.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // HSMTBulletBounceBack2 targets the same state from the externally triggered collision
        // flag, so either kind of collision can lead there.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsCollisionDetected, this);
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
