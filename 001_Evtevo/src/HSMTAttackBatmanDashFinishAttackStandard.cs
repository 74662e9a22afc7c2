/*
 * Leaves the BatmanDash finish state for a punch. Once its time is up and an unused attack press
 * arrives, a punch is fired through AttackControllerManager, and the returned attack type decides
 * whether to trigger and which state to target.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackBatmanDashFinishAttackStandard : HSMTBBBase 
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
        // This is only a starting value. IsTriggered overwrites TargetState with
        // HSMBBStateAttackStandard on a Normal or Standard punch, and nothing resets it
        // afterwards.
        TargetState = HSMBBStateAttackBatmanDash.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion

    public override bool IsTriggered()
    {
        if (HSMBBStateAttackBatmanDashFinish.Instance.StateTimeRemaining <= 0 && 
            Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsableFixedUpdate, this) &&
            !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttackButtonUsed, this))
        {
            var direction = AttackDirection;
            AttackType attackType = Singleton<AttackControllerManager>.Instance.TriggerPunch(direction);
            // Attack types not listed keep the previous TargetState and still reach return true.
            switch (attackType)
            {
                case AttackType.Normal:
                    TargetState = HSMBBStateAttackStandard.Instance;
                    break;
                case AttackType.Dialog:
                    // TriggerPunch has already run by this point, so a Dialog result still fired
                    // the punch but reports false.
                    return false;
                    break;
                case AttackType.Standard:
                    TargetState = HSMBBStateAttackStandard.Instance;
                    break;
            }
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
