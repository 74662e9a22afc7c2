/// <summary>
/// Interface for all objects which want to get notified if the audio reaches a note in the song
/// </summary>
public interface IAudioNoteObserver : IAudioObserver
{
	/// <summary>
	/// Event handler for audio manager note update
	/// </summary>
	/// <param name="note">The note which was hit by audio</param>
	void OnAudioNote(MidiNote note);
}
