// The game's own camera transition (missing from the first commit), written from HSMTCBase, the camera states and the player's HSMT transitions.
/// <summary>
/// Camera transition into the follow-spline state while a spline is set to follow.
/// </summary>
public class HSMTCAnyToFollowSpline : HSMTCBase
{
	public override bool IsTriggered()
	{
		return Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFollowingSpline, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMCameraStateFollowSpline.Instance;
	}
}
