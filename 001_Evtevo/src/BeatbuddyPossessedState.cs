/// <summary>
/// Beatbuddy possessed state
/// </summary>
public enum BeatbuddyPossessedState
{
	/// <summary>
	/// Idle is the default value, 0.
	/// </summary>
	Idle,
	WanderPath,
	Align
}
