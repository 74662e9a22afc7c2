/*
 * Targets HSMBBStateIdle once the HSMBBStateBounceBackBullet state has executed for longer than
 * _stunTime.
 */
using InputKit;
using UnityEngine;

public class HSMTBounceBackBulletIdle1 : HSMTBBBase 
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
    /// Defaults to 1.5, five times the 0.3 used for plain bounce-back. The comparison is strict, so
    /// exactly 1.5 does not trigger.
    /// </summary>
    [SerializeField]
    private float _stunTime = 1.5f;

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
        return HSMBBStateBounceBackBullet.Instance.StateExecutionTime > _stunTime;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
