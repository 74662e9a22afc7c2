/*
 * Keeps a map from audio tracks to replacement tracks, loaded from a prefab in the Resources
 * folder. A caller first stores the prefab name with SetPrefabNameToLoad. LoadPrefab then creates
 * an instance of the prefab, builds the lookup from its serialized list and returns the prefab's
 * BPM. GetReplacement answers later lookups and returns the requested track itself when no
 * replacement is listed.
 */
using System.Collections.Generic;
using UnityEngine;


public class AudioTrackReplacementSettings : Singleton<AudioTrackReplacementSettings>
{
	private static string _audioTrackReplacementPrefabNameToLoad;
	
	public static string AudioTrackReplacementPrefabNameToLoad { get { return _audioTrackReplacementPrefabNameToLoad; } }
	
	static GameObject _prefab;
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clearing the static prefab reference before UnloadUnusedAssets lets Unity free the
		// loaded prefab asset.
		_prefab = null;
		Resources.UnloadUnusedAssets();
	}
	
	public static void SetPrefabNameToLoad(string prefabName)
	{
		_audioTrackReplacementPrefabNameToLoad = prefabName;
	}
	
	public static int LoadPrefab()
	{
		_prefab = Resources.Load("AudioReplacementPrefabs/" + AudioTrackReplacementPrefabNameToLoad, typeof(GameObject)) as GameObject;
		
		// Returns -1 when no GameObject prefab can be loaded under that name.
		if (_prefab == null)
			return -1;
		
		GameObject instance = Instantiate(_prefab) as GameObject;
		AudioTrackReplacementSettings settings = instance.GetComponent<AudioTrackReplacementSettings>();
		
		settings.Init();
		
		return settings._bpm;
	}
	
	[SerializeField] private int _bpm = 0;
	[SerializeField] List<AudioTrackReplacement> _replacements = new List<AudioTrackReplacement>();
	
	Dictionary<AudioTrack, AudioTrack> _replacementsDict = new Dictionary<AudioTrack, AudioTrack>();
	private bool _init;
	
	public AudioTrack GetReplacement(AudioTrack track)
	{
		AudioTrack replacement;
		
		if (_replacementsDict.TryGetValue(track, out replacement))
			return replacement;
		
		return track;
	}
	
	public void SetBpm(int bpm)
	{
		_bpm = bpm;
	}
	
	public void AddReplacement(AudioTrack trackToReplace, AudioTrack replacement)
	{
		_replacements.Add(new AudioTrackReplacement(trackToReplace, replacement));
	}
	
	void Init()
	{
		if (_init)
			return;
		
		_init = true;
		
		// Dictionary.Add throws if two entries share the same TrackToReplace, so each source track
		// may appear only once in the list.
		for (int i = 0; i < _replacements.Count; i++)
		{
			AudioTrackReplacement repl = _replacements[i];
			_replacementsDict.Add(repl.TrackToReplace, repl.Replacement);
		}
	}
	
	/// <summary>
	/// this must be called when the application is too short running and therefore those scripts are not working at all
	/// </summary>
	public void InitForce()
	{
		Init();
		
		// Builds the lookup first, then registers this component as the singleton instance
		// directly.
		Singleton<AudioTrackReplacementSettings>._instance = this;
	}
	
	[System.Serializable]
	class AudioTrackReplacement
	{
		public AudioTrackReplacement(AudioTrack trackToReplace, AudioTrack replacement)
		{
			TrackToReplace = trackToReplace;
			Replacement = replacement;
		}
		
		public AudioTrack Replacement;
		public AudioTrack TrackToReplace;
	}
}
