/// <summary>
/// Image format for loading gallery images.
/// </summary>
public enum IOSGallaeryLoadImageFormat
{
	/// <summary>
	/// PNG is 0 and JPEG is 1.
	/// </summary>
	PNG,
	JPEG
}
