// The game's own player polling keys (missing from the first commit): every member the game's files use.

/// <summary>
/// Float player values kept in PlayerPollingStation.PlayerValues.
/// </summary>
public enum PlayerValuesPollingTypeFloat
{
	AnimationStateChangeBeat,
	AnimationStateChangeTime,
	BulletThreshholdSpeed,
	CollisionAngle,
	DragForceMagnitude,
	Health,
	MaxDegreesDeltaIdle,
	PhysicsOrientationAngle,
	RespawnHitPoints,
	SoundSourceTimer,
	Speed
}
