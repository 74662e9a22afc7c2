/// <summary>
/// Player animation alignment.
/// </summary>
public enum PlayerAnimationAlignment
{
	/// <summary>
	/// Left is the default value, 0.
	/// </summary>
	Left,
	Right
}
