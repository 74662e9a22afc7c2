/// <summary>
/// Player choice
/// </summary>
public enum PlayerChoice
{
	/// <summary>
	/// DoesNotMatter is the default value, 0.
	/// </summary>
	DoesNotMatter,
	OnlyBeatmobile,
	OnlyBeatbuddy
}
