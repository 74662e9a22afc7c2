/// <summary>
/// HSM BB animation state crossfade.
/// </summary>
public interface IHSMBBAnimationStateCrossfade
{
	/// <summary>
	/// Crossfade duration that can be set by a calling script.
	/// </summary>
	float CrossfadeTime { get; }

	/// <summary>
	/// Sets the crossfade time.
	/// </summary>
	/// <param name="crossfadeTime">Crossfade time.</param>
	/// <param name="callingScript">Calling script.</param>
	void SetCrossfadeTime(float crossfadeTime, UnityEngine.MonoBehaviour callingScript);
}
