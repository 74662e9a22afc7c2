/// <summary>
/// Interface for all objects which want to get notified about audio updates
/// </summary>
public interface IAudioObserver
{
	/// <summary>
	/// Sets the beat manager as active observer, so it gets notified on audio updates.
	/// </summary>
	void OnEnable();

	/// <summary>
	/// Unregisters beat manager to audio manager, so it does not get notified on audio updates anymore
	/// </summary>
	void OnDisable();
}
