/*
 * While enabled, listens to an AudioTrack at _offset and triggers the object group matching each
 * note's sequence index, passing the note duration minus the offset.
 */
using UnityEngine;

public class OnNoteSequence : MonoBehaviour, IAudioNoteOffsetObserver {

	[SerializeField]
	private AudioTrack _track;
	[SerializeField]
	private MidiSample _midi;
	[SerializeField]
	private GameObjects[] _objectsToTrigger;
	[SerializeField]
	private float _offset;
	
	public MidiSample Midi
	{
		get { return _midi; }
	}
	
	public void OnEnable()
	{
		if(_track == null) return;
		
		_track.Register(this, _offset);
	}
	public void OnDisable()
	{
		if(_track == null) return;
		_track.Remove(this, _offset);
	}
	
	public void OnAudioNoteOffset(MidiNote note)
	{
		// SequenceIdx is 1-based: index 1 selects the first group, and indices past the end are
		// ignored.
		if(note.SequenceIdx-1 >= _objectsToTrigger.Length) return;
		GameObjects go = _objectsToTrigger[note.SequenceIdx-1];
		if(go != null)
			TriggerUtility.Trigger(go.Objects, this, new FloatData(note.Duration - _offset));
			
	}
	
}

[System.Serializable]
public class GameObjects
{
	public GameObject[] Objects;
}
