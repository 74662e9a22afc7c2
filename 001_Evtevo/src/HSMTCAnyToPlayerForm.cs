// The game's own camera transition (missing from the first commit), written from HSMTCBase, the camera states and the player's HSMT transitions.
/// <summary>
/// Camera transition into the state of the player's form: the Beatmobile state while the player is
/// the Beatmobile, the bullet state while Beatbuddy is a bullet, else the Beatbuddy state. It fires
/// while the camera is in another state than that.
/// </summary>
public class HSMTCAnyToPlayerForm : HSMTCBase
{
	public override bool IsTriggered()
	{
		return GetTargetState() != GetComponent<HSMState>();
	}

	public override HSMState GetTargetState()
	{
		if (PlayerInteractions.Instance.State == PlayerState.Beatmobile)
		{
			return HSMCameraStateBeatmobile.Instance;
		}
		if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsBullet, this))
		{
			return HSMCameraStateBullet.Instance;
		}
		return HSBCameraStateBeatBuddy.Instance;
	}
}
