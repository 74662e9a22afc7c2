// The game's own toggle rule for the activators (missing from the first commit), written from its callers.

/// <summary>
/// What a trigger does to an on/off state; ToggleUtility.GetState applies it.
/// </summary>
public enum ToggleType
{
	/// <summary>Switches on, whatever the state was.</summary>
	OneEnable,
	/// <summary>Flips the state.</summary>
	Toggle,
	/// <summary>Flips the state; the fading activators also swap their alpha range after each fade.</summary>
	INVERSE
}
