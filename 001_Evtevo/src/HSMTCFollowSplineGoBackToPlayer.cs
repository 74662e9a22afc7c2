// The game's own camera transition (missing from the first commit), written from HSMTCBase, the camera states and the player's HSMT transitions.
/// <summary>
/// Leaves the follow-spline state for the way back to the player once the spline is no longer followed.
/// </summary>
public class HSMTCFollowSplineGoBackToPlayer : HSMTCBase
{
	public override bool IsTriggered()
	{
		return !Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFollowingSpline, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMCameraStateGoBackToPlayer.Instance;
	}
}
