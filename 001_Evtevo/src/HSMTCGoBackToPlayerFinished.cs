// The game's own camera transition (missing from the first commit), written from HSMTCBase, the camera states and the player's HSMT transitions.
/// <summary>
/// Leaves the way back to the player for the state of the player's form once the camera is back
/// over the player.
/// </summary>
public class HSMTCGoBackToPlayerFinished : HSMTCAnyToPlayerForm
{
	public override bool IsTriggered()
	{
		return HSMCameraStateGoBackToPlayer.Instance.StateFinished;
	}
}
