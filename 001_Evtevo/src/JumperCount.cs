/// <summary>
/// Jumper count.
/// </summary>
public enum JumperCount
{
	/// <summary>
	/// Starts at 2, so each value equals its ordinal, e.g. Fifth is 5.
	/// </summary>
	Second = 2,
	Third,
	Fourth,
	Fifth,
	Sixth,
	Seventh,
	Eighth,
	Ninth
}
