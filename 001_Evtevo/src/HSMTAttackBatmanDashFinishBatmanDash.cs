/*
 * Lets the BatmanDash finish state chain straight into another BatmanDash. This happens when the
 * next dash is not locked, an unused attack press arrives, the BatmanDashUnlocked setting is on,
 * and AttackControllerManager accepts the dash.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashFinishBatmanDash : HSMTBBBase 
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
        TargetState = HSMBBStateAttackBatmanDash.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion

    public override bool IsTriggered()
    {
        // The && chain short-circuits left to right, so TriggerBatmanDash is reached only after
        // every other check passes, and a false result from it still denies the chain. The unlock
        // setting is read with false as its second argument.
        if (!HSMBBStateAttackBatmanDashFinish.Instance.NextBatmanDashLocked &&
            Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsableFixedUpdate, this) &&
            !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttackButtonUsed, this) &&
            SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.BatmanDashUnlocked, false) &&
             Singleton<AttackControllerManager>.Instance.TriggerBatmanDash())
        {
            return true;
        }
        return false;
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
