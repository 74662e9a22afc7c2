/*
 * Advances the inherited state machine from FixedUpdate, so UpdateStateMachine runs once per fixed
 * physics step rather than once per rendered frame, whatever the frame rate.
 */
using UnityEngine;
using KnownTypes;
using System;

[Serializable]
public class HSMBBStateZero : HSMBBStateBase<HSMBBStateZero> 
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

    private void FixedUpdate()
    {
        UpdateStateMachine();
    }

	#region static

	#endregion
	#region private

	#endregion
	#region protected

	#endregion
	#endregion
}
