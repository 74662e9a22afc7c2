/*
 * Lets the ComboDash finish state punch into the combo. On an unused attack press it aims from the
 * player toward the dash target and fires the punch. It triggers only if AttackControllerManager
 * returns a Combo attack.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackComboDashFinishCombo1 : HSMTBBBase 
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
        if (Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsableFixedUpdate, this) &&
            !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttackButtonUsed, this)
            )
        {
            // Target position minus player position. A target at (5, 0, 0) and a player at (2, 4,
            // 0) give (3, -4, 0), which Normalize turns into (0.6, -0.8, 0).
            var direction = HSMBBStateAttackComboDash.Instance.Target.transform.position - 
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
            // Unity's Normalize leaves a zero vector when the two positions coincide.
            direction.Normalize();
            AttackType attackType = Singleton<AttackControllerManager>.Instance.TriggerPunch(direction);
            switch (attackType)
            {
                case AttackType.Combo:
                    // Raised just before returning true. Dialog and unlisted types return false
                    // after the punch has already fired.
                    HSMBBStateAttackCombo.Instance.DontClearTarget = true;
                    return(true);
                    break;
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
