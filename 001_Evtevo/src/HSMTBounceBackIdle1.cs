/*
 * Targets HSMBBStateIdle once the bounce-back state has executed for longer than _stunTime.
 */
using InputKit;
using UnityEngine;

public class HSMTBounceBackIdle1 : HSMTBBBase 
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

    /// <summary>
    /// A separate serialized copy of the 0.3 default that HSMTBounceBackBounceBackBullet also uses,
    /// so the two can be tuned apart in the inspector.
    /// </summary>
    [SerializeField]
    private float _stunTime = 0.3f;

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
        return HSMBBStateBounceBack.Instance.StateExecutionTime > _stunTime;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
