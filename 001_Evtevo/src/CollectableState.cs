/// <summary>
/// Possible states for collectable beat sprite
/// </summary>
public enum CollectableState
{
	/// <summary>
	///  Spawn initial
	/// </summary>
	Spawn,
	
	/// <summary>
	/// Running around looking for the player
	/// </summary>
	LookForPlayer,

	/// <summary>
	/// Traveling towards the player
	/// </summary>
	GoToPlayer
}
