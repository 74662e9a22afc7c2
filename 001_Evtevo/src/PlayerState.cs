/// <summary>
/// defines the transformation state of the mecanimals
/// </summary>
public enum PlayerState
{
	/// <summary>
	/// this state is activated, when the mecanimals are in Beatbuddy state
	/// </summary>
	Beatbuddy,
	/// <summary>
	/// this state is activated wehen the mecanimals are in Beatmobile state
	/// </summary>
	Beatmobile
}
