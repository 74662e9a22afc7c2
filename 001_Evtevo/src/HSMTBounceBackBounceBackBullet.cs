/*
 * Targets HSMBBStateBounceBackBullet. It triggers when the polling station's LastState is the
 * bullet state's Instance and the bounce-back state has run longer than _stunTime.
 */
using UnityEngine;

public class HSMTBounceBackBounceBackBullet : HSMTBBBase 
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
    /// Compared strictly, so with 0.3 an execution time of 0.3 gives false and 0.31 gives true.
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
        TargetState = HSMBBStateBounceBackBullet.Instance;
    }

    //------------------------ Public Methods -----------------

	#region static

	#endregion
    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.LastState == HSMBBStateBullet.Instance && 
        HSMBBStateBounceBack.Instance.StateExecutionTime > _stunTime;
    }

	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
