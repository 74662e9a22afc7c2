/// <summary>
/// Bool properties of camera controller
/// </summary>
public enum CameraValuesBool
{
	/// <summary>
	/// Keys for the camera controller's bool settings.
	/// </summary>
	IsFixedPosition,
	IsFollowingSpline
}
