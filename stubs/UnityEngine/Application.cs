// Stand-in for the Unity engine: Application, scene loading through builders that the start registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		XBOX360 = 10,
		PS3 = 9,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Polish = 27,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Unknown = 42
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int FramesLeft;

		public bool isDone { get; internal set; }

		public float progress
		{
			get { return isDone ? 1f : 0.9f / (1 + FramesLeft); }
		}
	}

	public static partial class Application
	{
		static readonly List<(string Name, Action Build)> Scenes = new List<(string, Action)>();
		/// <summary>Loads asked for, done in order (additive async loads queue up, as in Unity).</summary>
		static readonly List<(string Name, bool Additive, AsyncOperation Op)> Pending = new List<(string, bool, AsyncOperation)>();

		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isLoadingLevel => Pending.Count > 0;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = string.Empty;

		/// <summary>The folder beside the game's data; the host sets it.</summary>
		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");

		/// <summary>Where saves and prefs go; the host sets it.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");

		/// <summary>Registers a scene under its name, in build order (its index is the order of registration).</summary>
		public static void RegisterScene(string name, Action build)
		{
			Scenes.RemoveAll(s => s.Name == name);
			Scenes.Add((name, build));
		}

		/// <summary>Builds a scene at once, as the player does for the first scene of a build.</summary>
		public static void StartWith(string name)
		{
			Load(name, false);
		}

		public static void LoadLevel(string name)
		{
			Request(name, false, null);
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Scenes.Count)
			{
				Debug.LogError("Level index " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Request(Scenes[index].Name, false, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { FramesLeft = 2 };
			Request(name, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { FramesLeft = 2 };
			Request(name, true, op);
			return op;
		}

		static void Request(string name, bool additive, AsyncOperation op)
		{
			Pending.Add((name, additive, op));
		}

		internal static void FinishPendingLoad()
		{
			if (Pending.Count == 0)
			{
				return;
			}
			(string name, bool additive, AsyncOperation op) = Pending[0];
			if (op != null && op.FramesLeft-- > 0)
			{
				return;
			}
			Pending.RemoveAt(0);
			Load(name, additive);
			if (op != null)
			{
				op.isDone = true;
			}
		}

		static void Load(string name, bool additive)
		{
			// A name that was never registered gives index -1 here, yet a non-additive load still
			// destroys the current root objects and sets loadedLevel to -1 without an error,
			// whereas Unity logs an error and leaves the scene as it is.
			int index = Scenes.FindIndex(s => s.Name == name);
			if (!additive)
			{
				foreach (GameObject go in GameObject.Live.Where(g => g.transform.parent == null && !g.KeepOnLoad))
				{
					Object.DestroyImmediate(go);
				}
				loadedLevel = index;
				loadedLevelName = name;
				Time.LevelLoadTime = Time.time;
			}
			if (index >= 0)
			{
				EngineHost.Build(Scenes[index].Build);
			}
			if (!additive)
			{
				EngineHost.Broadcast("OnLevelWasLoaded", index);
			}
		}

		internal static void Reset()
		{
			Pending.Clear();
			loadedLevel = 0;
			loadedLevelName = string.Empty;
			systemLanguage = SystemLanguage.English;
			platform = RuntimePlatform.LinuxPlayer;
		}

		public static void OpenURL(string url)
		{
			// Only logs here; Unity opens the address with the system's default handler.
			Debug.Log("OpenURL " + url);
		}

		/// <summary>
		/// Writes no file in this stub; Unity saves the screen as a PNG under that name.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
		}
	}
}
