/// <summary>
/// Interface for objects which want to be notified when audio beat occured
/// </summary>
public interface IAudioBeatObserver : IAudioObserver
{
    /// <summary>
    /// Called when a beat occurs
    /// </summary>
    /// <param name="beat">The beat which occurred</param>
    void OnAudioBeat(int beat);
}
