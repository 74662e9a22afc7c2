/*
 * Trigger-system action that records progress when fired. Trigger starts a coroutine that waits
 * until DynLevelPartManager is not loading, then makes this the current checkpoint in
 * CheckpointManager; it also fires the linked reached object. The checkpoint carries the level
 * parts to load, the respawn point, and the audio tracks to start or stop when it is the
 * checkpoint being restored. If a loading screen is up during Awake, its collider is switched off
 * and comes back after the screen closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;
using Action = Evtevo.TriggerSystem.Action;

public class Checkpoint : Action
{
    [SerializeField]
    private DynLevelPart[] _levelPartsToBeLoaded;

    [SerializeField]
    private Transform _respawnPoint;

    [SerializeField]
    private GameObject _onCheckpointReached;

    [SerializeField]
    [HideInInspector]
    private AudioTrack[] _audioTracksToStart;

    /// <summary>
    /// _volumes and _mutes are read at the same index as _audioTracksToStart, so each must be at
    /// least as long as that array.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private float[] _volumes;

    [SerializeField]
    [HideInInspector]
    private bool[] _mutes;

    [SerializeField]
    [HideInInspector]
    private AudioTrack[] _audioTracksToStop;

    [SerializeField]
    private bool _dontAllowDoubleSave;

    private bool _triggerd;

    private bool _awoken;

    /// <summary>
    /// The collider's enabled state is captured in Awake so it can be put back once the loading
    /// screen closes.
    /// </summary>
    private bool _colliderEnabled;

    public AudioTrack[] AudioTracksToStart
    {
        get
        {
            return _audioTracksToStart;
        }
        set
        {
            _audioTracksToStart = value;
        }
    }

    public AudioTrack[] AudioTracksToStop
    {
        get
        {
            return _audioTracksToStop;
        }
        set
        {
            _audioTracksToStop = value;
        }
    }

    public DynLevelPart[] LevelPartsToBeLoaded
    {
        get
        {
            return _levelPartsToBeLoaded;
        }
    }

    public bool[] Mutes
    {
        get
        {
            return _mutes;
        }
        set
        {
            _mutes = value;
        }
    }

    public Transform RespawnPoint
    {
        get
        {
            return _respawnPoint;
        }
    }

    public float[] Volumes
    {
        get
        {
            return _volumes;
        }
        set
        {
            _volumes = value;
        }
    }

    public bool DontAllowDoubleSave
    {
        get
        {
            return _dontAllowDoubleSave;
        }
    }

    private void Awake()
    {
        if (collider != null)
        {
            _colliderEnabled = collider.enabled;
        }
        // The collider is only disabled while LoadingManager reports loading, which stops the
        // checkpoint from firing during the load.
        if (collider != null && LoadingManager.Instance != null && LoadingManager.Instance.IsLoading)
        {
            collider.enabled = false;
            LoadingManager.Instance.LoadingScreenClosed += InstanceOnLoadingScreenClosed;
        }
        _awoken = true;
    }


    private void InstanceOnLoadingScreenClosed()
    {
        LoadingManager.Instance.LoadingScreenClosed -= InstanceOnLoadingScreenClosed;
        // this != null catches a destroyed component, because Unity's equality reports destroyed
        // objects as null.
        if (this != null && collider != null)
        {
            // The collider is re-enabled through DelayExec with zero delay rather than directly
            // inside the event handler.
            this.DelayExec(0f, delegate
            {
                collider.enabled = _colliderEnabled;
            });
        }
    }

    private void Start()
    {
        // Only the checkpoint being restored replays its tracks. The manager's initial index of
        // -1000 matches no checkpoint.
        if (CheckpointManager.Instance.LastLoadedCheckpointIndex == CheckpointManager.Instance.GetCheckpointIndex(this))
        {
            StartStopTracks();
        }
    }

    public void StartStopTracks()
    {
        for (int i = 0; i < _audioTracksToStart.Length; i++)
        {
            AudioSequencer.Instance.Play(_audioTracksToStart[i], this, _volumes[i], _mutes[i]);
        }
        AudioTrack[] audioTracksToStop = _audioTracksToStop;
        foreach (AudioTrack track in audioTracksToStop)
        {
            AudioSequencer.Instance.Stop(track, this);
        }
    }

    public override void Trigger()
    {
        // Triggers that arrive before Awake has run are ignored.
        if (_awoken)
        {
            // Started by string name, so the coroutine method must keep the name DoSave.
            StartCoroutine("DoSave");
            TriggerUtility.Trigger(_onCheckpointReached, this);
            _triggerd = true;
        }
    }

    private IEnumerator DoSave()
    {
        while (DynLevelPartManager.Loading)
        {
            yield return null;
        }
        // Uses the default save = true, so CheckpointReached is raised and new checkpoint data is
        // created.
        CheckpointManager.Instance.SetCurrentCheckpoint(this);
    }
}
