using System.Collections.Generic;

/// <summary>
/// Used when adding a BBInputUpdateEvent to the manager to specify which boolean call to execute in the specified periodic
/// update type.  If you do not see the one you want in this list, you must add it.  You must do so in the enum
/// and in the updateDelegateBool Dictionary.
/// </summary>
public enum BBInputPollingTypeBool
{
    // These are for ActionButton
    IsActionButtonDownAndUsable,
    /// <summary>
    /// The FixedUpdate variants exist so physics code polls in step with the fixed timestep.
    /// </summary>
    IsActionButtonDownAndUsableFixedUpdate,
    IsActionButtonPressedAndUsable,
    IsActionButtonUpAndUsable,

	// These are for AttackButton: Boneridase, SoundInfoMode, TSN, Extreme Dental Racism, and Boonerang
    IsAttackButtonDownAndUsable,
    IsAttackButtonDownAndUsableFixedUpdate,
    IsAttackButtonPressedAndUsable,
    IsAttackButtonUpAndUsable,

	// These are for UseButton
    IsUseButtonDownAndUsable,
    IsUseButtonDownAndUsableFixedUpdate,
    IsUseButtonPressedAndUsable,
    IsUseButtonUpAndUsable,
    IsUseButtonUpAndUsableFixedUpdate,

	// These IsXButtonUsable can be used to prevent the button from doing anything when it is pressed.  Note that these do NOT affect IsPauseButtonDown
	// because we want that to always work
    IsActionButtonUsable,
    IsAttackButtonUsable,
    IsUseButtonUsable,

	// This is for toggling SoundInfoMode which will highlight the dialog for an enemy
	IsSoundInfoModeUsable,

    // These are the polling that don't check usability.  Use with caution!
    IsActionButtonDown,
    IsActionButtonDownFixedUpdate,
    IsActionButtonPressed,
    IsAttackButtonDown,
    IsAttackButtonDownFixedUpdate,
    IsAttackButtonPressed,
    IsAttackButtonUp,
    IsUseButtonDown,
    IsUseButtonDownFixedUpdate,
    IsUseButtonPressed,
    IsUseButtonUp,
    IsUseButtonUpFixedUpdate,
    IsPauseButtonDown,
    /// <summary>
    /// Adding a value here also needs an entry in the bool delegate dictionary, or polling it finds
    /// no handler.
    /// </summary>
    IsSoundInfoModeButtonDown,  
    IsSoundInfoModeButtonDownFixedUpdate,

    // These are for toggling SoundInfoMode which will highlight the dialog for an enemy
    IsSoundInfoModeButtonDownAndUsable,
    IsSoundInfoModeButtonDownAndUsableFixedUpdate
}
