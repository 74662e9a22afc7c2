/*
 * A triggerable station that waits _delayBeforeSourceSpawn seconds, then instantiates a
 * SoundSource and initialises it with itself, its connected terminals and the explosion time.
 * SoundSourcePickedUp and SoundSourceExploded forward to trigger targets, and SoundSourceInserted,
 * called by SoundTerminal, sets the inserted flag. Once a source has been inserted, later spawns
 * are skipped, and the flag is saved and restored through SaveManager.
 */
using UnityEngine;
using System.Collections;
using Evtevo.TriggerSystem;

public class SoundStation : Action, ISaveLoad
{
	[SerializeField] private SoundTerminal[] _connectedTerminals;
	[SerializeField] private float _delayBeforeSourceSpawn;	
	[SerializeField] private SoundSource _soundSource;
	[SerializeField] private AudioTrack _audioTrack;
	[SerializeField] private GameObject _onSoundSourceExploded;
	[SerializeField] private float _soundSourceExplosionTime = 10.0f;
	
	// Save/Load
    [SerializeField, InspectorReadOnly] private int _saveLoadId;
    [SerializeField] private GameObject _onSoundSourcePickedUp;
    [InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f)]
    [SerializeField] private int _loadPriority;
	
	private SoundSource _lastSpawnedSoundSource;
	private bool _soundSourceInserted;
	
	public AudioTrack AudioTrack
	{
		get {return _audioTrack; }
	}
	
	private void Start()
	{
		SaveManager.Register(this);
		
		// Every child AudioTrigger3D gets the same single-track array built from this station's
		// track.
		AudioTrack[] tracksArray = AudioTrack.THToSingleArray();
		AudioTrigger3D[] triggers = GetComponentsInChildren<AudioTrigger3D>();
		
		foreach(AudioTrigger3D trigger in triggers)
			trigger.Tracks = tracksArray;
	}
	
	public void Spawn()
	{
		// Started by name so that Load can stop a pending spawn with StopCoroutine by name.
		StartCoroutine("SpawnSoundSource");
	}
	
	public override void Trigger()
	{
		Spawn();	
	}
	
	public void SoundSourceExploded()
	{
		TriggerUtility.Trigger(_onSoundSourceExploded, this);
	}
	
	// From the sound source
	public void SoundSourceInserted()
	{
		_soundSourceInserted = true;
		
		SaveManager.ForceSaveAndMarkInactive(_saveLoadId);
	}
	
	public void SoundSourcePickedUp()
	{
		TriggerUtility.Trigger(_onSoundSourcePickedUp, this);
	}
	
	private IEnumerator SpawnSoundSource()
	{
		yield return new WaitForSeconds(_delayBeforeSourceSpawn);
		
		// Check if the sound source was already dropped into a robot
		if(_soundSourceInserted)
			yield break;
		
		// Only the latest instance is kept, so Load destroys just that one.
		_lastSpawnedSoundSource = (SoundSource)Instantiate(_soundSource, transform.position, _soundSource.transform.rotation);
		_lastSpawnedSoundSource.Initialise(this, _connectedTerminals, _soundSourceExplosionTime);	
	}
	
	public int LoadPriority { get { return _loadPriority; } set { _loadPriority = value; } }
	public int SaveLoadID { get { return _saveLoadId; } set { _saveLoadId = value; } }

	public SaveDataHolder Save()
	{
		SaveDataHolder newHolder = new SaveDataHolder();
		
		newHolder.Add("soundSourceInserted", _soundSourceInserted);
		
		return newHolder;
	}

	public void Load( SaveDataHolder savedData, bool fromCheckpoint )
	{
		bool soundSourceInserted = savedData.GetBool("soundSourceInserted");
		
		// A saved false changes nothing, so a station already marked as inserted stays that way.
		if(soundSourceInserted)
		{
			_soundSourceInserted = true;
			StopCoroutine("SpawnSoundSource");
		
			if(_lastSpawnedSoundSource != null)
				Destroy(_lastSpawnedSoundSource.gameObject);
		}
	}
}
