/*
 * Targets HSMBBStateDie and triggers whenever the polling station reports IsDead.
 */
using InputKit;
using UnityEngine;

public class HSMTHurtDie1 : HSMTBBBase 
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
        TargetState = HSMBBStateDie.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion

    public override bool IsTriggered()
    {
        // Reads only IsDead, not Hurt, so the result ignores the Hurt flag; HSMTDieIdle1 turns
        // true again once IsDead clears.
        return Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this);
    }
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
