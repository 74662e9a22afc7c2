/// <summary>
/// Float properties of camera controller
/// </summary>
public enum CameraValuesFloat
{
	/// <summary>
	/// Keys for overriding camera speed limits.
	/// </summary>
	OverrideMaxSpeedHeight,
	OverrideMaxSpeedPosition,
    OverrideFixedPositionMaxSpeedPosition,
    OverrideFixedPositionMaxSpeedHeight
}
