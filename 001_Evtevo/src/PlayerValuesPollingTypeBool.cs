// The game's own player polling keys (missing from the first commit): every member the game's files use.

/// <summary>
/// Boolean player values kept in PlayerPollingStation.PlayerValues.
/// </summary>
public enum PlayerValuesPollingTypeBool
{
	AnimationAlignmentRight,
	AttachedToRotatableObject,
	AttackButtonUsed,
	CanMove,
	CarryingPickup,
	Freeze,
	FreezeCollidersOff,
	Hurt,
	Invulnerable,
	IsBullet,
	IsCollisionDetected,
	IsCollisionDetectedExternalyTriggered,
	IsDead,
	IsInDialog,
	IsInPushStream,
	IsInSuccessDance,
	OverrideBounceBackValues,
	Possessed,
	RespondToDragForces,
	RespondToExternalForces,
	RespondToExternalJumpVelocity,
	RespondToInputForces,
	RotateRotatableObject,
	RotateRotatableObjectClockwise,
	StartBullet,
	StateChangeObserved
}
