/*
 * A socket for SoundSource pickups: a source entering its trigger volume registers it, and leaving
 * unregisters it. InsertPlug points the AudioTrigger3D at the source station's track, tells the
 * station the source was inserted, destroys the station component after 0.1 s and fires
 * _onSoundSourceInserted. The inserted flag and the track's AudioSequencer index are saved, and
 * Load replays the insertion effects from them.
 */
using UnityEngine;

public class SoundTerminal : MonoBehaviour, ISaveLoad, ISocket
{
	[SerializeField] private GameObject _onSoundSourceInserted;
	[SerializeField] private AudioTrigger3D _audioTrigger;

	// Save/Load
	[SerializeField, InspectorReadOnly] private int _saveLoadId;
	[SerializeField, InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f)] 
	private int _loadPriority;
	
	private bool _plugInserted;

	private void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<SoundSource>())
			other.GetComponent<SoundSource>().RegisterSocket(this);
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<SoundSource>())
			other.GetComponent<SoundSource>().UnregisterSocket(this);
	}
	
	private void Start()
	{
		SaveManager.Register(this);
	}
	
	public int LoadPriority { get { return _loadPriority; } set { _loadPriority = value; } }
	public int SaveLoadID { get { return _saveLoadId; } set { _saveLoadId = value; } }

	public SaveDataHolder Save()
	{
		SaveDataHolder newHolder = new SaveDataHolder();
		
		newHolder.Add("inserted", _plugInserted);
		
		if(_plugInserted)
			newHolder.Add("track",  AudioSequencer.Instance.GetAudioTrackIndex(_audioTrigger.Tracks[0]));

		return newHolder;
	}

	public void Load( SaveDataHolder savedData, bool fromCheckpoint )
	{
		if(savedData.GetBool("inserted"))
		{
			_plugInserted = true;
			
			TriggerUtility.Trigger(_onSoundSourceInserted, this);
			_audioTrigger.Tracks = AudioSequencer.Instance.GetAudioTrackByIndex(savedData.GetInt("track")).THToSingleArray();
		}
	}

	// ISocket interface
	public float MagnetRange { get { return ((SphereCollider)collider).radius; } }
	
	public void InsertPlug(Pickup plug)
	{
		_plugInserted = true;
		
		// Assumes the inserted pickup is a SoundSource.
		SoundSource soundSource = (SoundSource)plug; 
		_audioTrigger.Tracks = soundSource.SoundStation.AudioTrack.THToSingleArray();
		
		// Let the sound emitter know the sound source was inserted in a robot
		soundSource.SoundStation.SoundSourceInserted();
		
		// Destroy this so the sound source doesn't respawn
		Destroy(soundSource.SoundStation, 0.1f);
		
		TriggerUtility.Trigger(_onSoundSourceInserted, this);
	}
	
	/// <summary>
	/// Only clears the flag; the audio trigger keeps its tracks.
	/// </summary>
	public void RemovePlug(Pickup plug)
	{
		_plugInserted = false;
	}
	
	public bool PlugInserted { get { return _plugInserted; } }
	public Pickup InsertedPickup { get { return null; } }
	
	public void Highlight(bool highlight)
	{
		
	}
}
