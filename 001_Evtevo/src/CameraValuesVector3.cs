/// <summary>
/// Vector3 properties of camera controller
/// </summary>
public enum CameraValuesVector3
{
	/// <summary>
	/// The only Vector3 key the camera controller takes.
	/// </summary>
	AdjustFollowSplineCenter
}
