/*
 * Holds the game's checkpoint list, the current checkpoint, the respawn point and the furthest
 * chapter reached. Awake reads a checkpoint index from SaveManager. If that index is valid, Start
 * matches the player form to SaveManager.IsBeatmobile, sets that checkpoint without saving and
 * restores it. SetCurrentCheckpoint records a checkpoint, raises CheckpointReached and asks
 * SaveManager for checkpoint data once loading settles. The restore coroutines reload saved state
 * and level parts, then call SaveManager.OnLoadFinished and raise CheckpointLoaded. While a
 * restore runs, and for one second after it, _lastLoadedCheckpointIndex is non-negative, and
 * SetCurrentCheckpoint ignores every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheckpointManager : Singleton<CheckpointManager>
{
    /// <summary>
    /// Starts as an empty array, so its Length checks never meet null.
    /// </summary>
    private DynLevelPart[] _currentCheckpointLevelParts = new DynLevelPart[0];

    [InspectorReadOnly]
    [SerializeField]
    private List<Checkpoint> _allCheckpoints = new List<Checkpoint>();

    private Checkpoint _currentCheckpoint;

    /// <summary>
    /// Index read from disk in Awake; -1 means none. A restore sets it back to -1 after using it,
    /// so later restores take the level parts held in memory.
    /// </summary>
    private int _checkpointIndex = -1;

    /// <summary>
    /// Set to the restored index during a restore and to -1 one second later. Any value of 0 or
    /// more blocks SetCurrentCheckpoint. The initial -1000 differs from IndexOf's -1, so before the
    /// first restore even an unlisted checkpoint does not match in Checkpoint.Start.
    /// </summary>
    private int _lastLoadedCheckpointIndex = -1000;

    private int _lastReachedChapterIndex = -1;

    private Vector3 _respawnPoint;

    private List<Checkpoint> __checkpointList;

    public bool PreloadingCheckpoint { get; set; }

    public int CurrentCheckpointIndex
    {
        get
        {
            return GetCheckpointIndex(Instance._currentCheckpoint);
        }
    }

    public int LastLoadedCheckpointIndex
    {
        get
        {
            return _lastLoadedCheckpointIndex;
        }
    }

    public int LastReachedChapterIndex
    {
        get
        {
            return _lastReachedChapterIndex;
        }
    }

    public Vector3 RespawnPoint
    {
        get
        {
            return _respawnPoint;
        }
    }

    /// <summary>
    /// Lazily copies _allCheckpoints on first access. Checkpoints added by SetAllCheckpoints after
    /// that copy do not get an index from GetCheckpointIndex.
    /// </summary>
    private List<Checkpoint> _checkpointList
    {
        get
        {
            return __checkpointList ?? (__checkpointList = _allCheckpoints.ToList());
        }
    }

    public string LastReachedCheckpointName { get; set; }

    public event Action CheckpointLoaded;

    public event Action CheckpointReached;

    private void Start()
    {
        if (_checkpointIndex >= 0)
        {
            this.DelayExec(0f, delegate
            {
                // The player form is switched first, so the player is in the saved form when the
                // checkpoint is applied.
                if (SaveManager.IsBeatmobile && PlayerInteractions.Instance.State == PlayerState.Beatbuddy)
                {
                    PlayerInteractions.Instance.SwitchToBeatMobile();
                }
                else if (!SaveManager.IsBeatmobile && PlayerInteractions.Instance.State == PlayerState.Beatmobile)
                {
                    PlayerInteractions.Instance.SwitchToBeatBuddy();
                }
                // save is false, so CheckpointReached is not raised and the checkpoint data is
                // created with save = false.
                SetCurrentCheckpoint(_allCheckpoints[_checkpointIndex], false);
                RestoreLastCheckpoint(true, true);
            });
        }
    }

    protected virtual void OnCheckpointReached()
    {
        Action action = CheckpointReached;
        if (action != null)
        {
            action();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _checkpointIndex = SaveManager.GetLoadedFromDiskCheckpoint();
        Debug.Log("Loaded Checkpoint Index: " + _checkpointIndex);
    }

    protected override void OnDestroy()
    {
        SaveManager.Clear();
    }

    /// <summary>
    /// New checkpoints are appended in name order and duplicates are skipped. Entries already
    /// present keep their place: with [B] present, adding A and C gives [B, A, C], not [A, B, C].
    /// </summary>
    public void SetAllCheckpoints(IEnumerable<Checkpoint> allCheckpoints)
    {
        foreach (Checkpoint checkpoint in allCheckpoints.OrderBy((Checkpoint o) => o.name))
        {
            if (!_allCheckpoints.Contains(checkpoint))
            {
                _allCheckpoints.Add(checkpoint);
            }
        }
    }

    public int GetCheckpointIndex(Checkpoint checkpoint)
    {
        return _checkpointList.IndexOf(checkpoint);
    }

    public void SetCurrentCheckpoint(Checkpoint checkpoint, bool save = true)
    {
        // Skipped during and shortly after a restore, and, for checkpoints that forbid a double
        // save, when the checkpoint is already current.
        if (_lastLoadedCheckpointIndex >= 0 || (checkpoint.DontAllowDoubleSave && Instance._currentCheckpoint == checkpoint))
        {
            return;
        }
        if (save)
        {
            OnCheckpointReached();
        }
        Instance.LastReachedCheckpointName = checkpoint.name;
        Instance._currentCheckpoint = checkpoint;
        // A checkpoint with no level parts keeps the previously stored parts when saving. Without
        // saving, it stores its empty array, which then triggers the error log below.
        if (checkpoint.LevelPartsToBeLoaded.Length == 0)
        {
            if (!save)
            {
                Instance._currentCheckpointLevelParts = checkpoint.LevelPartsToBeLoaded;
            }
        }
        else
        {
            Instance._currentCheckpointLevelParts = checkpoint.LevelPartsToBeLoaded;
        }
        Debug.Log("Checkpoint set Levelparts from checkpoint");
        if (Instance._currentCheckpointLevelParts.Length == 0)
        {
            Debug.LogError("EMPTY LEVELPARTS SAVED!");
        }
        // Falls back to the checkpoint's own position when it has no respawn point.
        Instance._respawnPoint = ((checkpoint.RespawnPoint != null) ? checkpoint.RespawnPoint.position : checkpoint.transform.position);
        int chapterIndexFromCheckpoint = Singleton<ChapterManager>.Instance.GetChapterIndexFromCheckpoint(checkpoint);
        // The furthest chapter only ever grows; reaching an earlier chapter's checkpoint leaves it
        // unchanged.
        if (chapterIndexFromCheckpoint > _lastReachedChapterIndex)
        {
            _lastReachedChapterIndex = chapterIndexFromCheckpoint;
        }
        // The data is created in a coroutine, so it may be written only after the loading-related
        // waits in CreateCheckpointData.
        StartCoroutine(CreateCheckpointData(save, chapterIndexFromCheckpoint));
        Debug.Log(string.Format("Saved Checkpoint '{0}' (Index {2}), LevelParts: {1}!", checkpoint.gameObject.name, string.Join(", ", Enumerable.ToArray(Instance._currentCheckpointLevelParts.Select((DynLevelPart l) => l.LevelPartRootObjectName))), CurrentCheckpointIndex), checkpoint);
        int reachedChapterIndex = Singleton<ChapterManager>.Instance.GetChapterIndexFromCheckpoint(checkpoint);
        // A negative chapter index skips the chapter time record and the level-chapter unlock.
        if (reachedChapterIndex >= 0)
        {
            LevelTimeManager.Instance.ChapterReached(reachedChapterIndex);
            int levelId = (int)LevelProgressManager.Instance.ActiveLevel;
            GlobalProgressManager.Instance.SetLevelChapterUnlocked(levelId, reachedChapterIndex);
        }
    }

    public void LoadCheckpointFromIndexFresh(int index)
    {
        StartCoroutine(InternalRestoreCheckpointFromIndexFresh(true, index));
    }

    public void RestoreLastCheckpoint(bool waitForLevelParts, bool continueLoading = false)
    {
        if (Instance._currentCheckpoint != null)
        {
            StartCoroutine(InternalRestoreLastCheckpoint(waitForLevelParts, continueLoading));
        }
        else
        {
            Debug.LogWarning("Cannot load Checkpoint, haven't got one yet!");
        }
    }

    public Checkpoint GetCheckpointByIndex(int checkpointIndex)
    {
        return _allCheckpoints[checkpointIndex];
    }

    /// <summary>
    /// Without a LoadingManager, the data is created at once within StartCoroutine's first step.
    /// Otherwise it waits until loading ends and no checkpoint is preloading, so data created
    /// during a restore reflects the restored state.
    /// </summary>
    private static IEnumerator CreateCheckpointData(bool save, int chapterIndex)
    {
        if (LoadingManager.Instance == null)
        {
            SaveManager.CreateCheckpoint(save, chapterIndex);
        }
        if (LoadingManager.Instance != null)
        {
            while (LoadingManager.Instance.IsLoading)
            {
                yield return null;
            }
            while (Instance.PreloadingCheckpoint)
            {
                yield return null;
            }
            SaveManager.CreateCheckpoint(save, chapterIndex);
        }
    }

    private IEnumerator InternalRestoreLastCheckpoint(bool waitForLevelParts, bool continueLoading)
    {
        // Setting this first blocks SetCurrentCheckpoint for the whole restore, for example from
        // checkpoints the player touches while being moved.
        _lastLoadedCheckpointIndex = GetCheckpointIndex(_currentCheckpoint);
        // Holds back any pending CreateCheckpointData until this restore finishes.
        PreloadingCheckpoint = true;
        Debug.Log("Restore Checkpoint Index: " + _lastLoadedCheckpointIndex);
        SaveManager.RestoreCheckpointData(!continueLoading);
        // A checkpoint loaded from disk uses its own level parts once; every later restore uses
        // the parts stored when the checkpoint was set.
        if (_checkpointIndex >= 0)
        {
            DynLevelPartManager.LoadOnlyThoseParts(this, _currentCheckpoint.LevelPartsToBeLoaded);
            _checkpointIndex = -1;
        }
        else
        {
            Debug.Log("Loading Levelparts from CheckpointManager memory... " + string.Join(",", Enumerable.ToArray(Instance._currentCheckpointLevelParts.Select((DynLevelPart o) => o.LevelPartRootObjectName))));
            DynLevelPartManager.LoadOnlyThoseParts(this, Instance._currentCheckpointLevelParts);
        }
        // With waitForLevelParts false, the method continues without waiting and finishes in the
        // same step.
        while (waitForLevelParts && DynLevelPartManager.Loading)
        {
            yield return null;
        }
        PreloadingCheckpoint = false;
        SaveManager.OnLoadFinished();
        // Re-allows checkpoint saving one second after the load completes.
        this.DelayExec(1f, delegate
        {
            _lastLoadedCheckpointIndex = -1;
        });
        OnCheckpointLoaded1();
    }

    /// <summary>
    /// Starts from a cleared SaveManager instead of restoring saved data, then places the player at
    /// the chosen checkpoint and resets the camera through the main camera's CameraSave.
    /// </summary>
    private IEnumerator InternalRestoreCheckpointFromIndexFresh(bool waitForLevelParts, int index)
    {
        PreloadingCheckpoint = true;
        Debug.Log("Restore Checkpoint Index fresh: " + index);
        SaveManager.Clear();
        Checkpoint checkpoint = GetCheckpointByIndex(index);
        if (index >= 0)
        {
            DynLevelPartManager.LoadOnlyThoseParts(this, checkpoint.LevelPartsToBeLoaded);
            _checkpointIndex = -1;
        }
        while (waitForLevelParts && DynLevelPartManager.Loading)
        {
            yield return null;
        }
        PreloadingCheckpoint = false;
        SaveManager.OnLoadFinished();
        PlayerInteractions.Instance.TeleportPlayerInstantly((checkpoint.RespawnPoint != null) ? checkpoint.RespawnPoint.position : checkpoint.transform.position);
        Camera.main.GetComponent<CameraSave>().DoLoad();
        this.DelayExec(1f, delegate
        {
            _lastLoadedCheckpointIndex = -1;
        });
        OnCheckpointLoaded1();
    }

    protected virtual void OnCheckpointLoaded1()
    {
        // The event is copied to a local before the null check and the call.
        Action checkpointLoaded = CheckpointLoaded;
        if (checkpointLoaded != null)
        {
            checkpointLoaded();
        }
    }
}
