/// <summary>
/// Interface for all objects which want to get notified when the audio starts playing
/// </summary>
public interface IAudioStartObserver : IAudioObserver
{
	/// <summary>
	/// Event handler for audio start event
	/// </summary>
	void OnAudioStart();
}
