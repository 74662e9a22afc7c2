/// <summary>
/// Normal position.
/// </summary>
internal enum NormalPosition
{
	/// <summary>
	/// The four side directions of a surface normal.
	/// </summary>
	Up,
	Down, 
	Left,
	Right
}
