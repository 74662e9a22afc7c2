/*
 * Owns a persistent loading screen and changes scenes through static coroutines. Each static
 * loader switches to the Loading scene, then runs the real async load through the coroutine
 * starter the caller passes in, then calls OnLoadingFinished. That method raises LoadingFinished,
 * waits for dynamic level parts when a checkpoint manager exists, and fades out the panel. It then
 * destroys this object and raises LoadingScreenClosed. The loading flags and the DLC name are
 * static, so all instances share them.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
	protected static LoadingManager _instance;
	public event Action LoadingFinished;
	public event Action LoadingScreenClosed;

	public static LoadingManager Instance
	{
		get
		{
			return _instance;
		}
	}

	protected virtual void OnLoadingScreenClosed()
	{
		_isDisplayingLoadingScreen = false;
		Action loadingScreenClosed = this.LoadingScreenClosed;
		if (loadingScreenClosed != null)
		{
			loadingScreenClosed();
		}
	}

	/// <summary>
	/// Static, so IsLoading and IsDispalyingLoadingScreen read the same flags through any instance.
	/// </summary>
	private static bool _loading;

	public bool IsLoading
	{
		get
		{
			return _loading;
		}
	}

	private static bool _isDisplayingLoadingScreen;

	public bool IsDispalyingLoadingScreen
	{
		get
		{
			return _isDisplayingLoadingScreen;
		}
	}

	private static bool _showIntroMovie;

	[SerializeField]
	private GameObject _panel;

	private float _factor;

	private UIRoot _root;

	private static string _dlcName;

	public static string DlcName
	{
		get
		{
			return _dlcName;
		}
	}

	protected void Awake()
	{
		// The first instance survives scene loads. Any later one destroys its own object.
		if (_instance == null)
		{
			DontDestroyOnLoad(base.gameObject);
			_instance = this;
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		_factor = 2f / 1.125f;
		_root = NGUITools.FindInParents<UIRoot>(base.gameObject);
	}

	public void SetProgress(float progress)
	{
	}

	public IEnumerator LoadChapter(string levelName, int chapterIndex)
	{
		yield return StartCoroutine(LoadContinue(levelName));
		// The chapter is loaded only when a checkpoint manager exists in the new scene.
		if (Singleton<CheckpointManager>.Instance != null)
		{
			Singleton<ChapterManager>.Instance.LoadChapter(chapterIndex);
		}
	}

	public IEnumerator LoadContinue(string levelName)
	{
		// The replacement prefab name uses the full string, including any part after '@'.
		AudioTrackReplacementSettings.SetPrefabNameToLoad("ATR_" + levelName);
		_dlcName = string.Empty;
		// A name like "A@B" loads scene "A" and records "B" as DlcName. Without '@', DlcName stays
		// empty.
		if (levelName.Contains("@"))
		{
			string[] split = levelName.Split('@');
			levelName = split[0];
			_dlcName = split[1];
		}
		AsyncOperation async = Application.LoadLevelAsync(levelName);
		// If the async load did not start, this falls back to "Level_Menus", then to scene index
		// 0, and destroys this loader.
		if (async == null || !Application.isLoadingLevel)
		{
			Debug.LogWarning("Level \"" + levelName + "\" is not available");
			levelName = "Level_Menus";
			Application.LoadLevel(levelName);
			if (!Application.isLoadingLevel)
			{
				Debug.LogWarning("Level \"" + levelName + "\" is not available");
				Application.LoadLevel(0);
			}
			UnityEngine.Object.DestroyObject(base.gameObject);
			yield break;
		}
		// Reports progress every frame until the load is done, then waits one more frame.
		while (!async.isDone)
		{
			SetProgress(async.progress);
			yield return null;
		}
		yield return null;
	}

	public static IEnumerator LoadSpecialScene(string levelName, Func<IEnumerator, Coroutine> startCoroutineFunction)
	{
		Application.LoadLevel("Loading");
		yield return null;
		Resources.UnloadUnusedAssets();
		yield return null;
		// Unlike LoadLevel, this does not yield the returned Coroutine, so OnLoadingFinished runs
		// one frame after the load starts.
		startCoroutineFunction(Instance.LoadSpecialSceneInternal(levelName));
		yield return null;
		Instance.OnLoadingFinished();
	}

	private IEnumerator LoadSpecialSceneInternal(string levelName)
	{
		AsyncOperation loadLevelAsync = Application.LoadLevelAsync(levelName);
		while (!loadLevelAsync.isDone)
		{
			SetProgress(loadLevelAsync.progress);
			yield return null;
		}
		yield return null;
	}

	public static IEnumerator LoadLevel(string levelName, Func<IEnumerator, Coroutine> startCoroutineFunction)
	{
		Bubble.ClearCaches();
		UnityEngine.Debug.Log("Load Level");
		DynLevelPartManager.SetLoading(true);
		// These flags are cleared by OnLoadingFinished and OnLoadingScreenClosed.
		_loading = true;
		_isDisplayingLoadingScreen = true;
		Application.LoadLevel("Loading");
		Resources.UnloadUnusedAssets();
		yield return null;
		// Yielding the Coroutine from the starter makes this wait until LoadContinue finishes.
		yield return startCoroutineFunction(Instance.LoadContinue(levelName));
		yield return null;
		Instance.OnLoadingFinished();
	}

	public static IEnumerator LoadChapter(string levelName, int levelIndex, int chapterIndex, Func<IEnumerator, Coroutine> startCoroutineFunction)
	{
		Debug.Log(Time.realtimeSinceStartup + " - Load Chapter");
		Bubble.ClearCaches();
		DynLevelPartManager.SetLoading(true);
		_loading = true;
		_isDisplayingLoadingScreen = true;
		ChapterLoader.Loading = true;
		UnityEngine.Debug.Log(string.Format("{2} - Loading {0} Chapter {1}", new object[] { levelName, chapterIndex, Time.realtimeSinceStartup }));
		Application.LoadLevel("Loading");
		Resources.UnloadUnusedAssets();
		GlobalProgressManager globalProgressManager;
		// A negative levelIndex skips ability setup. Otherwise abilities are set for level number
		// levelIndex + 1.
		if (levelIndex >= 0)
		{
			globalProgressManager = SingletonAutoInstance<GlobalProgressManager>.Instance;
			globalProgressManager.CheckSetAbilities(levelIndex + 1, chapterIndex);
			UnityEngine.Debug.Log(Time.realtimeSinceStartup + " XXX Abilities set! " + (levelIndex + 1) + " - " + chapterIndex);
		}
		yield return null;
		Instance.DestroyAudioListener();
		// This waits for the scene load and the chapter load to finish before clearing
		// ChapterLoader.Loading.
		yield return startCoroutineFunction(Instance.LoadChapter(levelName, chapterIndex));
		ChapterLoader.Loading = false;
		yield return null;
		Instance.OnLoadingFinished();
	}

	private void DestroyAudioListener()
	{
		AudioListener audioListener = GetComponentInChildren<AudioListener>();
		if (audioListener)
		{
			UnityEngine.Object.Destroy(audioListener);
		}
	}

	protected virtual void OnLoadingFinished()
	{
		UnityEngine.Debug.Log("On Loading Finished");
		_loading = false;
		Action loadingFinished = this.LoadingFinished;
		if (loadingFinished != null)
		{
			loadingFinished();
		}
		// The coroutine runs on this object, and the object destroys itself at the end of it.
		StartCoroutine(WaitForLoadFinished());
	}

	private IEnumerator WaitForLoadFinished()
	{
		Debug.Log("WaitForLoadFinished");
		if (Singleton<CheckpointManager>.Instance != null)
		{
			// Only scenes with a checkpoint manager wait for dynamic level parts.
			while (DynLevelPartManager.Loading)
			{
				yield return null;
			}
		}
		// The sequence is a 0.5 s hold, a 1 s fade of the panel alpha to 0, then destruction.
		yield return new WaitForSeconds(0.5f);
		TweenAlpha.Begin(_panel, 1f, 0f);
		yield return new WaitForSeconds(1f);
		// Unity carries out Destroy at the end of the frame, so the closed event below still runs.
		UnityEngine.Object.Destroy(base.gameObject);
		OnLoadingScreenClosed();
	}
}
