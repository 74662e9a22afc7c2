// The game's own toggle rule for the activators (missing from the first commit), written from its callers.

public static class ToggleUtility
{
	/// <summary>
	/// The state to set, given the current one.
	/// </summary>
	public static bool GetState(ToggleType type, bool current)
	{
		return type == ToggleType.OneEnable || !current;
	}
}
