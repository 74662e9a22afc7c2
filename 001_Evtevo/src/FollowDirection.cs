/// <summary>
/// Follow direction.
/// </summary>
public enum FollowDirection
{
	/// <summary>
	/// The values are +1 and -1, so they can multiply a step to set its sign.
	/// </summary>
	Forward = 1,
	Back = -1
}
