/*
 * Chains one combo hit into the next. When the combo state allows it and a fresh attack press
 * arrives, a punch is fired along AttackControllerManager's HitDirection. Only a Combo result
 * triggers the move into HSMBBStateAttackCombo.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboCombo1 : HSMTBBBase 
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
        TargetState = HSMBBStateAttackCombo.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        if (HSMBBStateAttackCombo.Instance.NextComboAllowed &&
            !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttackButtonUsed, this) &&
            Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsableFixedUpdate, this)
            )
        {
            // Aims the punch along the manager's stored hit direction, not the current stick
            // input.
            var direction = Singleton<AttackControllerManager>.Instance.HitDirection;
            AttackType attackType = Singleton<AttackControllerManager>.Instance.TriggerPunch(direction);
            switch (attackType)
            {
                case AttackType.Combo:
                    // Raised only on the Combo result, just before reporting true.
                    HSMBBStateAttackCombo.Instance.DontClearTarget = true;
                    return(true);
                    break;
                // Dialog and any unlisted type both end at false, even though the punch has
                // already been triggered.
                case AttackType.Dialog:
                    return(false);
                    break;
            }
        }
        return (false);
    }
	#region private

	#endregion

	#region protected
	#endregion
	#endregion
}
