/// <summary>
/// Beatbuddy possessed alignment.
/// </summary>
public enum BeatbuddyPossessedAlignment
{
	/// <summary>
	/// NoAlignment is the default value, 0.
	/// </summary>
	NoAlignment,
	Left,
	Right
}
