// The game's own camera transition (missing from the first commit), written from HSMTCBase, the camera states and the player's HSMT transitions.
/// <summary>
/// Camera transition into the fixed-position state while the fixed position is set.
/// </summary>
public class HSMTCAnyToFixedPosition : HSMTCBase
{
	public override bool IsTriggered()
	{
		return Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFixedPosition, this);
	}

	public override HSMState GetTargetState()
	{
		return HSMCameraStateFixedPosition.Instance;
	}
}
