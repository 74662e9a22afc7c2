// The game's own sprite-tool enum (missing from the first commit), written from THTexture.

/// <summary>
/// How a sprite texture is sampled, which decides whether its outline needs a border pixel.
/// </summary>
public enum THFilterMode
{
	Point,
	Bilinear
}
