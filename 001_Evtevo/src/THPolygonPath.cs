// The game's own sprite-tool enum (missing from the first commit), written from THTexture.

/// <summary>
/// Which neighbour an outline trace tries first: CLOSEST hugs the edge, WIDEST widens the path.
/// </summary>
public enum THPolygonPath
{
	CLOSEST,
	WIDEST
}
