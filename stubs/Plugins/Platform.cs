// Stand-in for the platform plug-ins (iOS native Game Center and iCloud, GameAnalytics, Loom, Windows 8 touch, AlienFX): the devices and services are not here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>Alienware AlienFX lighting; the game only names the type (no lighting device here).</summary>
public class AlienFX
{
}

/// <summary>An event of the iOS native plug-in with its payload.</summary>
public class CEvent
{
	public string name;
	public object data;

	public CEvent(string name, object data)
	{
		this.name = name;
		this.data = data;
	}
}

public class ISN_Result
{
	public ISN_Result(bool isSucceeded)
	{
		IsSucceeded = isSucceeded;
	}

	public bool IsSucceeded { get; private set; }
	public bool IsFailed => !IsSucceeded;
}

/// <summary>A value read from iCloud; byte arrays travel as comma-separated decimal text ("1,20,3").</summary>
public class iCloudData
{
	public iCloudData(string key, string value)
	{
		this.key = key;
		stringValue = value;
	}

	public string key { get; private set; }
	public string stringValue { get; private set; }
	public bool IsEmpty => string.IsNullOrEmpty(stringValue) || stringValue == "null";
	public float floatValue => IsEmpty ? 0f : float.Parse(stringValue, CultureInfo.InvariantCulture);
	public byte[] bytesValue => IsEmpty ? null : stringValue.Split(',').Select(s => byte.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
}

/// <summary>iCloud key-value store, kept in memory; a requested key is answered through DataReceived.</summary>
public class iCloudManager
{
	public const string CLOUD_DATA_RECEIVED = "CLOUD_DATA_RECEIVED";

	readonly Dictionary<string, string> _store = new Dictionary<string, string>();

	public event Action<CEvent> DataReceived;

	public void setString(string key, string value)
	{
		_store[key] = value;
	}

	public void setFloat(string key, float value)
	{
		_store[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public void requestDataForKey(string key)
	{
		_store.TryGetValue(key, out string value);
		DataReceived?.Invoke(new CEvent(CLOUD_DATA_RECEIVED, new iCloudData(key, value)));
	}
}

/// <summary>Game Center achievements, kept locally (progress in percent, never going down); no screen is shown.</summary>
public static class GameCenterManager
{
	static readonly Dictionary<string, float> Progress = new Dictionary<string, float>();

	public static float getAchievementProgress(string id)
	{
		return Progress.TryGetValue(id, out float percent) ? percent : 0f;
	}

	public static void submitAchievement(float percent, string id, bool isCompleteNotification = false)
	{
		Progress[id] = Mathf.Clamp(Mathf.Max(percent, getAchievementProgress(id)), 0f, 100f);
	}

	public static void resetAchievements()
	{
		Progress.Clear();
	}

	public static void showAchievements()
	{
	}
}

/// <summary>GameAnalytics system tracker; the first one awake is the global one.</summary>
public class GA_SystemTracker : MonoBehaviour
{
	public static GA_SystemTracker GA_SYSTEMTRACKER;

	void Awake()
	{
		if (GA_SYSTEMTRACKER == null)
		{
			GA_SYSTEMTRACKER = this;
		}
	}
}

/// <summary>Runs actions queued from any thread on the main thread, in the next Update.</summary>
public class Loom : MonoBehaviour
{
	static readonly List<Action> Queue = new List<Action>();
	static Loom _current;

	public static void Initialize()
	{
		if (_current == null)
		{
			_current = new GameObject("Loom").AddComponent<Loom>();
		}
	}

	public static void QueueOnMainThread(Action action)
	{
		lock (Queue)
		{
			Queue.Add(action);
		}
	}

	void Update()
	{
		Action[] actions;
		lock (Queue)
		{
			actions = Queue.ToArray();
			Queue.Clear();
		}
		foreach (Action action in actions)
		{
			action();
		}
	}
}

/// <summary>Windows 8 touch plug-in; this machine has no touch screen.</summary>
public class Win8TouchManager
{
	public static Win8TouchManager Instance { get; } = new Win8TouchManager();

	public static bool HasTouchCapability => false;

	public bool MouseInputEnabled { get; set; } = true;
}
