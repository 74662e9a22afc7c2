/// <summary>
/// Defines the state the boner is currently in
/// </summary>
internal enum BonerState
{	
	/// <summary>
	/// just let the boner do his thing
	/// </summary>
	Normal,

	/// <summary>
	/// make the boner turn to whatever he can see
	/// </summary>
	Alert
}
