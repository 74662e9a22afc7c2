/// <summary>
/// Raises the audio event on every beat callback, ignoring the beat number.
/// </summary>
public class IsOnBeat : AudioCondition, IAudioBeatObserver
{
    public void OnAudioBeat(int beat)
    {
        OnAudioEvent();
    }
}
