/*
 * Targets HSMBBStateIdle when the standard attack's time runs out, or when a follow-up hit is
 * allowed and the attack button is pressed.
 */
using InputKit;
using UnityEngine;

public class HSMTAttackStandardIdle : HSMTBBBase 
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
        // The || short-circuits, so input is polled only while time remains. This uses the plain
        // IsAttackButtonDownAndUsable, not the FixedUpdate variant.
        return (HSMBBStateAttackStandard.Instance.StateTimeRemaining <= 0) 
            || (HSMBBStateAttackStandard.Instance.AllowNextHit && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsable, this));
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
