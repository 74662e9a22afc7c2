// The game's own sprite-tool enum (missing from the first commit), written from THTexture.

/// <summary>
/// Winding of a traced outline: clockwise or counter-clockwise.
/// </summary>
public enum THWinding
{
	CW,
	CCW
}
