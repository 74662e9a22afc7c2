/// <summary>
/// Mouse move press type.
/// </summary>
internal enum MouseMovePressType
{
	/// <summary>
	/// Nothing is the default value, 0.
	/// </summary>
	Nothing,
	Move,
	Stop
}
