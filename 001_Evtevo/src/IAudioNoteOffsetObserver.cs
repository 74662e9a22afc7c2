/// <summary>
/// Audio note offset observer interface
/// </summary>
public interface IAudioNoteOffsetObserver : IAudioObserver
{
	/// <summary>
	/// This function is called each time audio manager has reached a note minus the specified offset
	/// </summary>
	/// <param name="note">The note which has been hit by the audio update</param>
	void OnAudioNoteOffset(MidiNote note);
}
