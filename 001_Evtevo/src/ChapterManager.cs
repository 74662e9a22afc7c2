/*
 * Loads a chapter by index from an inspector list of checkpoints. It sets that checkpoint as
 * current and starts or stops its tracks. It then restores the checkpoint, teleports the player
 * and loads the camera, waiting first for LoadingManager if a load is in progress. A coroutine
 * then waits for ChapterLoader and DynLevelPartManager to stop loading before it raises
 * ChapterLoaded and clears Initializing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Managers;
using UnityEngine;

public class ChapterManager : Singleton<ChapterManager>
{
	public event Action<int> ChapterLoaded;

	public int ChapterCount
	{
		get { return _chapters.Count; }
	}

	public bool Initializing { get { return _initializing; } }

	[SerializeField] private List<Checkpoint> _chapters;
	private Checkpoint _checkpointToLoad;
	private int _chapterIndex;
	private bool _initializing = true;

	private void Start()
	{
	}

	public int GetChapterIndexFromCheckpoint(Checkpoint checkpoint)
	{
		// Returns -1 when the checkpoint is not in the list.
		return _chapters.IndexOf(checkpoint);
	}

	public void LoadChapter(int index)
	{
		// An out-of-range index throws ArgumentOutOfRangeException.
		_checkpointToLoad = _chapters[index];
		_chapterIndex = index;

		Debug.Log("Load Chapter index " + index + " - Checkpoint: " + _checkpointToLoad, _checkpointToLoad);
		Singleton<CheckpointManager>.Instance.SetCurrentCheckpoint(_checkpointToLoad, false);

		_checkpointToLoad.StartStopTracks();

		if (LoadingManager.Instance != null && LoadingManager.Instance.IsLoading)
		{
			// The handler removes itself, so it runs once per load, then waits 0.1 s before
			// restoring.
			LoadingManager.Instance.LoadingFinished += InstanceOnLoadingFinished;
		}
		else
		{
			Singleton<CheckpointManager>.Instance.RestoreLastCheckpoint(false, true);
			PlayerInteractions.Instance.TeleportPlayerInstantly(Singleton<CheckpointManager>.Instance.RespawnPoint);
			Camera.main.GetComponent<CameraSave>().DoLoad();
			StartCoroutine(DoBroadcast());
		}
	}

	private void InstanceOnLoadingFinished()
	{
		LoadingManager.Instance.LoadingFinished -= InstanceOnLoadingFinished;
		this.DelayExec(0.1f, () =>
		{
			Singleton<CheckpointManager>.Instance.RestoreLastCheckpoint(false, true);
			PlayerInteractions.Instance.TeleportPlayerInstantly(Singleton<CheckpointManager>.Instance.RespawnPoint);
			Camera.main.GetComponent<CameraSave>().DoLoad();
			StartCoroutine(DoBroadcast());
		});
	}

	private IEnumerator DoBroadcast()
	{
        while (ChapterLoader.Loading)
        {
            yield return null;
        }
		
		if (_checkpointToLoad == null)
		{
			_initializing = false;
			yield break;
		}

		while (DynLevelPartManager.Loading)
		{
            yield return null;
		}
		
		OnChapterLoaded(_chapterIndex);
	}

	protected virtual void OnChapterLoaded(int obj)
	{
		_initializing = false;
		Action<int> handler = ChapterLoaded;
		if (handler != null) handler(obj);
	}
}

public static class ChapterLoader
{
	/// <summary>
	/// Set by other code; DoBroadcast polls it each frame.
	/// </summary>
	public static bool Loading { get; set; }
}
