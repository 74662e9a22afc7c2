/*
 * Targets HSMBBStateBullet and triggers whenever the polling station reports IsBullet.
 */
using UnityEngine;

public class HSMTCommonBullet1 : HSMTBBBase 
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
        TargetState = HSMBBStateBullet.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        // No timer, input or previous-state check is added; the flag alone decides, just as in
        // HSMTBounceBackBullet1 and HSMTHurtToBullet.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsBullet, this);
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
