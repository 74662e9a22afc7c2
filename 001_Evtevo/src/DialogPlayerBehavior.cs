/// <summary>
/// Defines how the player should behave during a dialog
/// </summary>
public enum DialogPlayerBehavior
{
	/// <summary>
	/// no change is needed
	/// </summary>
	NoChange,
	/// <summary>
	/// the player should not be able to move
	/// </summary>
	StopMovement,
	/// <summary>
	/// the boner is controlling the player and should keep moving with the player
	/// </summary>
	Possessed
}
