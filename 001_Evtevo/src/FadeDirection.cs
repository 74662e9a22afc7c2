/// <summary>
/// fade direction
/// </summary>
public enum FadeDirection
{
	/// <summary>
	/// fade in
	/// </summary>
	In,
	/// <summary>
	/// fade out
	/// </summary>
	Out
}
