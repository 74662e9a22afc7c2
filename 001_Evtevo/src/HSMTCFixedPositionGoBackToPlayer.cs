// The game's own camera transition (missing from the first commit), written from HSMTCBase, the camera states and the player's HSMT transitions.
/// <summary>
/// Leaves the fixed-position state for the way back to the player once the fixed position is cleared.
/// </summary>
public class HSMTCFixedPositionGoBackToPlayer : HSMTCBase
{
	public override bool IsTriggered()
	{
		return !Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFixedPosition, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMCameraStateGoBackToPlayer.Instance;
	}
}
