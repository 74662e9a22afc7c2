/*
 * Listens to an AudioTrack at _offset and triggers the object group matching each note's
 * NoteIdxPriority, passing the note duration minus the offset as FloatData.
 */
using UnityEngine;

public class OnNoteValue : MonoBehaviour, IAudioNoteOffsetObserver {

	[SerializeField]
	private AudioTrack _track;
	[SerializeField]
	private float _offset;
	[SerializeField]
	public MidiSample Midi;

	[SerializeField]
	private GameObjects[] _objectsToTrigger;
	
	public void Start()
	{
		_track.Register(this, _offset);
	}
	
	public void OnEnable()
	{
		_track.Register(this, _offset);
	}
	public void OnDisable()
	{
		_track.Remove(this, _offset);
	}
	public void OnDestroy()
	{
		_track.Remove(this, _offset);
	}

	/// <summary>
	/// Triggers the mapped GameObjects on specific note.
	/// </summary>
	/// <param name="note">Note.</param>
	public void OnAudioNoteOffset(MidiNote note)
	{
		// NoteIdxPriority is used as a 0-based index, and values past the array end are ignored.
		if(note.NoteIdxPriority >= _objectsToTrigger.Length) return;
		GameObjects go = _objectsToTrigger[note.NoteIdxPriority];
		if(go != null)
			TriggerUtility.Trigger(go.Objects, this, new FloatData(note.Duration - _offset));
	}
}
