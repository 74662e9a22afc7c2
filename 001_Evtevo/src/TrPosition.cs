// The game's own audio trigger side (missing from the first commit), written from its callers.

/// <summary>
/// Which side of an audio trigger the player entered from. Any (the default, before any entry)
/// counts as in front.
/// </summary>
public enum TrPosition
{
	Any,
	Infront,
	Behind
}
