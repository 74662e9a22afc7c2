/*
 * Targets HSMBBStateSwim when the polling station no longer reports IsBullet and the stick is
 * pushed past the movement threshold.
 */
using InputKit;
using UnityEngine;

public class HSMTBulletSwim1 : HSMTBBBase 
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
        // The direction is polled only once IsBullet is false. Its squared length must exceed
        // _joystickMovementThreshold; for example, (0.4, 0.3, 0) gives 0.25.
        return !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsBullet, this) &&
                Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > _joystickMovementThreshold;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
