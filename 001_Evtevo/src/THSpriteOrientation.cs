// The game's own sprite-tool enum (missing from the first commit), written from THMesh, THMeshSettings and THSpriteData.

/// <summary>
/// The plane a sprite mesh lies in.
/// </summary>
public enum THSpriteOrientation
{
	XY,
	XZ
}
