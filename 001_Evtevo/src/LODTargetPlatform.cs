/// <summary>
/// Defines different target platforms
/// </summary>
public enum LODTargetPlatform
{
	/// <summary>
	/// Windows
	/// </summary>
	PC = 1,
	
	/// <summary>
	/// Mac
	/// </summary>
	MAC = 2,
	
	/// <summary>
	/// Linux
	/// </summary>
	LINUX = 4
}
