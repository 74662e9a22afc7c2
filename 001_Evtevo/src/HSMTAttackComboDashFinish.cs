/*
 * A plain MonoBehaviour, not derived from HSMTBBBase, whose Start and Update bodies are empty, so
 * it sets no TargetState and has no IsTriggered.
 */
using UnityEngine;

public class HSMTAttackComboDashFinish : MonoBehaviour 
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
    }

    void Update()
    {
    }

	#region static

	#endregion

	#region private

	#endregion

	#region protected
	#endregion
	#endregion
}
