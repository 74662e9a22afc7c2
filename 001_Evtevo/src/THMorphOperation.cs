// The game's own sprite-tool enum (missing from the first commit), written from THTexture.

/// <summary>
/// Morphological pass over a binary texture: grow (dilation) or shrink (erosion) the lit area.
/// </summary>
public enum THMorphOperation
{
	DILATION,
	EROSION
}
