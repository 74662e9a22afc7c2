/// <summary>
/// Interface for objects which can be paused
/// </summary>
public interface IPausable
{
	/// <summary>
	/// Pause and Resume should be matched in pairs; IsPaused reports the state.
	/// </summary>
	void Pause();

	void Resume();

	bool IsPaused();
}
