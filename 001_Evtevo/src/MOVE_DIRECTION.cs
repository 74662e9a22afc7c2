/// <summary>
/// Move direction.
/// </summary>
internal enum MOVE_DIRECTION
{
	/// <summary>
	/// FORWARD is 0 and BACKWARD is 1.
	/// </summary>
	FORWARD,
	BACKWARD
}
