using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// File-backed prefs, kept as JSON (with the save time in UTC ticks) in FileName under
/// Application.persistentDataPath. Each change is written at once while AutoSave is on; Flush
/// writes changes made while it was off.
/// </summary>
public static class THPlayerPrefs
{
	private static PrefsData _prefs;

	private static string _loadedFrom;

	private static bool _dirty;

	public static bool AutoSave { get; set; } = true;

	public static string FileName
	{
		get { return Path.Combine(Application.persistentDataPath, "thplayerprefs.json"); }
	}

	private static PrefsData Prefs
	{
		get
		{
			if (_prefs == null || _loadedFrom != FileName)
			{
				ReloadFromFile();
			}
			return _prefs;
		}
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return Prefs.Ints.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static string GetString(string key, string defaultValue)
	{
		string value;
		return Prefs.Strings.TryGetValue(key, out value) ? value : defaultValue;
	}

	/// <summary>
	/// Setting the value a key already holds changes nothing, so nothing is written.
	/// </summary>
	public static void SetInt(string key, int value)
	{
		int old;
		if (Prefs.Ints.TryGetValue(key, out old) && old == value)
		{
			return;
		}
		Prefs.Strings.Remove(key);
		Prefs.Ints[key] = value;
		Changed();
	}

	public static void SetString(string key, string value)
	{
		string old;
		if (Prefs.Strings.TryGetValue(key, out old) && old == (value ?? string.Empty))
		{
			return;
		}
		Prefs.Ints.Remove(key);
		Prefs.Strings[key] = value ?? string.Empty;
		Changed();
	}

	public static void SetBool(string key, bool value)
	{
		SetInt(key, value ? 1 : 0);
	}

	public static void DeleteKey(string key)
	{
		if (Prefs.Ints.Remove(key) | Prefs.Strings.Remove(key))
		{
			Changed();
		}
	}

	/// <summary>
	/// Writes the file if anything changed since the last write.
	/// </summary>
	public static void Flush()
	{
		if (!_dirty)
		{
			return;
		}
		_dirty = false;
		Prefs.SaveTime = DateTime.UtcNow.Ticks;
		string json = JsonMapper.ToJson(_prefs);
		Directory.CreateDirectory(Path.GetDirectoryName(FileName));
		File.WriteAllText(FileName, json);
		if (IOSManager.HaveInstance)
		{
			IOSManager.Instance.SaveTHPlayerPrefsToCloud(json);
		}
	}

	/// <summary>
	/// Drops the values in memory and reads the file again.
	/// </summary>
	public static void ReloadFromFile()
	{
		_loadedFrom = FileName;
		_dirty = false;
		_prefs = File.Exists(_loadedFrom) ? Parse(File.ReadAllText(_loadedFrom)) : null;
		if (_prefs == null)
		{
			_prefs = new PrefsData();
		}
	}

	public static long GetLocalSaveTime()
	{
		return Prefs.SaveTime;
	}

	public static long GetSaveTimeFromRemoteSave(string data)
	{
		PrefsData prefs = Parse(data);
		return prefs != null ? prefs.SaveTime : 0;
	}

	private static void Changed()
	{
		_dirty = true;
		if (AutoSave)
		{
			Flush();
		}
	}

	private static PrefsData Parse(string json)
	{
		try
		{
			PrefsData prefs = JsonMapper.ToObject<PrefsData>(json);
			if (prefs != null)
			{
				prefs.Ints = prefs.Ints ?? new Dictionary<string, int>();
				prefs.Strings = prefs.Strings ?? new Dictionary<string, string>();
			}
			return prefs;
		}
		catch (JsonException e)
		{
			Debug.LogError("THPlayerPrefs could not be read: " + e.Message);
			return null;
		}
	}

	private class PrefsData
	{
		public long SaveTime;
		public Dictionary<string, int> Ints = new Dictionary<string, int>();
		public Dictionary<string, string> Strings = new Dictionary<string, string>();
	}
}
