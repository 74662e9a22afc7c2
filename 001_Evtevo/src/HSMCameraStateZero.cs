// The game's own camera state machine root (missing from the first commit), written from HSMCameraStateBase, MonsterSaveLoad and TeleportPlayer.

/// <summary>
/// Root of the camera states, on the camera rig: its transform is the rig's position. It drives
/// the state machine from FixedUpdate, like the player roots, in step with the spline movers.
/// </summary>
public class HSMCameraStateZero : HSMCameraStateBase<HSMCameraStateZero>
{
	private void FixedUpdate()
	{
		UpdateStateMachine();
	}
}
