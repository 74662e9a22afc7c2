/*
 * Targets HSMBBStateStroke once the bullet state's BulletTime exceeds _timeThreshold, the action
 * button is pressed and the stroke is unlocked.
 */
using InputKit;
using UnityEngine;

public class HSMTBulletStroke : HSMTBBBase 
{

	#region Static

	#endregion
	#region Enums

	#endregion

	#region Interfaces

	#endregion
    /// <summary>
    /// Defaults to 2 and is compared strictly with BulletTime, so 2.5 passes and 2 does not.
    /// </summary>
    [SerializeField]
    private float _timeThreshold = 2;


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
        TargetState = HSMBBStateStroke.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion

    public override bool IsTriggered()
    {
        // The time check comes first, so no input is polled and no setting is read while
        // BulletTime is at or below the threshold. No stick direction is required.
        bool ret = (
                HSMBBStateBullet.Instance.BulletTime > _timeThreshold &&
                Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate, this) &&
                SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.StrokeUnlocked, false));
        
        return ret;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
