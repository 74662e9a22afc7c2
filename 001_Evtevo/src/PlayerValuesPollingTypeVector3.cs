// The game's own player polling keys (missing from the first commit): every member the game's files use.

/// <summary>
/// Vector3 player values kept in PlayerPollingStation.PlayerValues.
/// </summary>
public enum PlayerValuesPollingTypeVector3
{
	BounceBackNormal,
	DialogPlayerPosition,
	ExternalForce,
	ExternalJumpVelocity,
	LastUsedDirectionVector,
	Position,
	Velocity
}
