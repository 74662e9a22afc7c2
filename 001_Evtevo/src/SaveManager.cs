using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Save-game system: ISaveLoad parts register by SaveLoadID; a checkpoint holds each part's
/// SaveDataHolder, kept in memory and written to SaveFileName when asked.
/// File: save time (UTC ticks), level, checkpoint index, chapter index, beatmobile flag, then per
/// part its id and data (SaveDataHolder.Serialize).
/// </summary>
public static class SaveManager
{
	private static readonly Dictionary<int, ISaveLoad> _registered = new Dictionary<int, ISaveLoad>();

	/// <summary>
	/// The current checkpoint; a null holder is kept for parts whose Save returned null.
	/// </summary>
	private static Dictionary<int, SaveDataHolder> _data = new Dictionary<int, SaveDataHolder>();

	private static readonly HashSet<int> _ignoredForceSave = new HashSet<int>();

	/// <summary>
	/// Parts that registered while a restore was running; they are loaded in OnLoadFinished.
	/// </summary>
	private static readonly List<ISaveLoad> _registeredWhileLoading = new List<ISaveLoad>();

	private static SaveFile _loadedFromDisk;

	private static Dictionary<int, SaveDataHolder> _restoreFromDisk;

	private static bool _loading;

	private static bool _fromCheckpoint = true;

	public static event Action OnLoad;

	public static string SaveFileName
	{
		get { return Path.Combine(Application.persistentDataPath, "savegame.sav"); }
	}

	public static bool HasSaveGame
	{
		get { return File.Exists(SaveFileName); }
	}

	/// <summary>
	/// The player form stored in the save last loaded from disk.
	/// </summary>
	public static bool IsBeatmobile { get; private set; }

	/// <summary>
	/// A part whose id already has data in the checkpoint gets it at once (e.g. when its level part
	/// is loaded again); during a restore it waits for OnLoadFinished.
	/// </summary>
	public static void Register(ISaveLoad saveLoad)
	{
		int id = saveLoad.SaveLoadID;
		ISaveLoad registered;
		if (_registered.TryGetValue(id, out registered) && !IsGone(registered))
		{
			if (registered != saveLoad)
			{
				Debug.LogError(string.Format("SaveManager: SaveLoadID {0} of {1} is already used by {2}!", id, saveLoad, registered));
			}
			return;
		}
		_registered[id] = saveLoad;
		if (_data.ContainsKey(id))
		{
			if (_loading)
			{
				_registeredWhileLoading.Add(saveLoad);
			}
			else
			{
				LoadPart(saveLoad, _fromCheckpoint);
			}
		}
	}

	/// <summary>
	/// Takes every registered part's state into the checkpoint; with save it is also written to disk.
	/// </summary>
	public static void CreateCheckpoint(bool save, int chapterIndex)
	{
		foreach (ISaveLoad saveLoad in LiveParts())
		{
			_data[saveLoad.SaveLoadID] = saveLoad.Save();
		}
		if (save)
		{
			WriteToDisk(chapterIndex);
		}
	}

	/// <summary>
	/// Loads the checkpoint (or, the first time after LoadFromDisk, the save from disk) into every
	/// registered part, lower LoadPriority first.
	/// </summary>
	public static void RestoreCheckpointData(bool fromCheckpoint)
	{
		if (_restoreFromDisk != null)
		{
			_data = _restoreFromDisk;
			_restoreFromDisk = null;
		}
		_loading = true;
		_fromCheckpoint = fromCheckpoint;
		Action onLoad = OnLoad;
		if (onLoad != null)
		{
			onLoad();
		}
		foreach (ISaveLoad saveLoad in LiveParts().OrderBy(s => s.LoadPriority).ToList())
		{
			if (!IsGone(saveLoad) && _data.ContainsKey(saveLoad.SaveLoadID))
			{
				LoadPart(saveLoad, fromCheckpoint);
			}
		}
	}

	public static void OnLoadFinished()
	{
		List<ISaveLoad> parts = _registeredWhileLoading.OrderBy(s => s.LoadPriority).ToList();
		_registeredWhileLoading.Clear();
		foreach (ISaveLoad saveLoad in parts)
		{
			if (!IsGone(saveLoad) && _data.ContainsKey(saveLoad.SaveLoadID))
			{
				LoadPart(saveLoad, _fromCheckpoint);
			}
		}
		_loading = false;
		_fromCheckpoint = true;
	}

	/// <summary>
	/// Stores the part's state now and drops it from the registered parts, because it is going
	/// away. Ignored while no level (CheckpointManager) is running.
	/// </summary>
	public static void ForceSaveAndMarkInactive(int saveLoadId)
	{
		ISaveLoad saveLoad;
		if (_ignoredForceSave.Contains(saveLoadId) || CheckpointManager.Instance == null || !_registered.TryGetValue(saveLoadId, out saveLoad))
		{
			return;
		}
		_registered.Remove(saveLoadId);
		_registeredWhileLoading.Remove(saveLoad);
		_data[saveLoadId] = saveLoad.Save();
	}

	public static void IgnoreForceSaveTemporary(int[] saveLoadIds)
	{
		if (saveLoadIds != null)
		{
			_ignoredForceSave.UnionWith(saveLoadIds);
		}
	}

	public static void UnignoreForceSaveTemporary(int[] saveLoadIds)
	{
		if (saveLoadIds != null)
		{
			_ignoredForceSave.ExceptWith(saveLoadIds);
		}
	}

	/// <summary>
	/// Forgets the checkpoint and the parts that are gone; a save read by LoadFromDisk and not yet
	/// taken by a level stays.
	/// </summary>
	public static void Clear()
	{
		_data.Clear();
		_restoreFromDisk = null;
		_ignoredForceSave.Clear();
		_registeredWhileLoading.Clear();
		_loading = false;
		_fromCheckpoint = true;
		foreach (int id in _registered.Where(p => IsGone(p.Value)).Select(p => p.Key).ToList())
		{
			_registered.Remove(id);
		}
	}

	/// <summary>
	/// Reads the save and loads its level through the loading screen (also from inside a level, where
	/// the loading screen is gone: the level must not start before the restore); the level's
	/// CheckpointManager then asks GetLoadedFromDiskCheckpoint and restores.
	/// </summary>
	public static void LoadFromDisk()
	{
		if (!HasSaveGame)
		{
			Debug.LogWarning("SaveManager: no savegame at " + SaveFileName);
			return;
		}
		SaveFile saveFile;
		try
		{
			saveFile = SaveFile.Read(File.ReadAllBytes(SaveFileName));
		}
		catch (Exception e)
		{
			Debug.LogError("SaveManager: savegame could not be read: " + e.Message);
			return;
		}
		_loadedFromDisk = saveFile;
		IsBeatmobile = saveFile.IsBeatmobile;
		Debug.Log(string.Format("Load savegame: level {0}, checkpoint {1}", saveFile.Level, saveFile.Checkpoint));
		GameObject loaderObject = new GameObject();
		loaderObject.hideFlags = HideFlags.HideAndDontSave;
		UnityEngine.Object.DontDestroyOnLoad(loaderObject);
		MonoBehaviour coroutineHost = loaderObject.AddComponent<MonoBehaviour>();
		coroutineHost.StartCoroutine(LoadingManager.LoadLevel(saveFile.Level, coroutineHost.StartCoroutine));
	}

	/// <summary>
	/// The checkpoint index of the save that LoadFromDisk read, or -1; asked once, by the level that
	/// was loaded.
	/// </summary>
	public static int GetLoadedFromDiskCheckpoint()
	{
		if (_loadedFromDisk == null)
		{
			return -1;
		}
		int checkpoint = _loadedFromDisk.Checkpoint;
		_restoreFromDisk = checkpoint >= 0 ? _loadedFromDisk.Data : null;
		_loadedFromDisk = null;
		return checkpoint;
	}

	/// <summary>
	/// Save time of the file on disk (UTC ticks), 0 without one.
	/// </summary>
	public static long GetLocalSaveTime()
	{
		return HasSaveGame ? GetSaveTime(File.ReadAllBytes(SaveFileName)) : 0;
	}

	public static long GetSaveTime(byte[] data)
	{
		return data != null && data.Length >= sizeof(long) ? BitConverter.ToInt64(data, 0) : 0;
	}

	private static void LoadPart(ISaveLoad saveLoad, bool fromCheckpoint)
	{
		SaveDataHolder holder = _data[saveLoad.SaveLoadID];
		saveLoad.Load(holder != null ? holder.Copy() : null, fromCheckpoint);
	}

	private static List<ISaveLoad> LiveParts()
	{
		return _registered.Values.Where(s => !IsGone(s)).ToList();
	}

	private static bool IsGone(ISaveLoad saveLoad)
	{
		UnityEngine.Object unityObject = saveLoad as UnityEngine.Object;
		return (object)unityObject != null ? unityObject == null : saveLoad == null;
	}

	private static void WriteToDisk(int chapterIndex)
	{
		SaveFile saveFile = new SaveFile
		{
			Level = string.IsNullOrEmpty(LoadingManager.DlcName) ? Application.loadedLevelName : Application.loadedLevelName + "@" + LoadingManager.DlcName,
			Checkpoint = CheckpointManager.Instance != null ? CheckpointManager.Instance.CurrentCheckpointIndex : -1,
			Chapter = chapterIndex,
			IsBeatmobile = PlayerInteractions.Instance != null && PlayerInteractions.Instance.State == PlayerState.Beatmobile,
			Data = _data
		};
		byte[] bytes = saveFile.Write(DateTime.UtcNow.Ticks);
		Directory.CreateDirectory(Path.GetDirectoryName(SaveFileName));
		File.WriteAllBytes(SaveFileName, bytes);
		if (IOSManager.HaveInstance)
		{
			IOSManager.Instance.SaveSaveGameToCloud(bytes);
		}
	}

	private class SaveFile
	{
		public string Level;
		public int Checkpoint;
		public int Chapter;
		public bool IsBeatmobile;
		public Dictionary<int, SaveDataHolder> Data;

		public byte[] Write(long saveTime)
		{
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(saveTime);
				writer.Write(Level);
				writer.Write(Checkpoint);
				writer.Write(Chapter);
				writer.Write(IsBeatmobile);
				writer.Write(Data.Count);
				foreach (KeyValuePair<int, SaveDataHolder> pair in Data)
				{
					writer.Write(pair.Key);
					writer.Write(pair.Value != null);
					if (pair.Value != null)
					{
						pair.Value.Serialize(writer);
					}
				}
				writer.Flush();
				return stream.ToArray();
			}
		}

		public static SaveFile Read(byte[] bytes)
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
			{
				reader.ReadInt64();
				SaveFile saveFile = new SaveFile
				{
					Level = reader.ReadString(),
					Checkpoint = reader.ReadInt32(),
					Chapter = reader.ReadInt32(),
					IsBeatmobile = reader.ReadBoolean(),
					Data = new Dictionary<int, SaveDataHolder>()
				};
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					int id = reader.ReadInt32();
					saveFile.Data[id] = reader.ReadBoolean() ? SaveDataHolder.Deserialize(reader) : null;
				}
				return saveFile;
			}
		}
	}
}
