/*
 * Drives music playback against the audio DSP clock as a scene-wide singleton. Each Update
 * compares AudioSettings.dspTime with two running deadlines: one hands tracks the next beat to
 * schedule shortly before it sounds, and the other fires beat listeners plus per-track beat and
 * note callbacks when that beat arrives. Callers use Play, Stop, Mute, SetVolume and the fade
 * methods, which first map each track to its ReplacementRealTrack and then act on the shared
 * _activeTracks list. A reset is staged over three successive callbacks, one on a scheduling tick
 * and two on later beats, so kept tracks restart together on beat zero while the rest stop. Awake
 * must succeed with a nonzero BPM for the singleton to exist, and Start must finish its loading
 * wait before Update or Load do anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

/// <summary>
/// Implements ISaveLoad so SaveManager, which Start registers it with, can call Save and Load;
/// pause state arrives from PauseManager through OnPauseChanged.
/// </summary>
public class AudioSequencer : MonoBehaviour, ISaveLoad {
    #region Private Constants
    // loop duractin value.
    private const int LoopDuration = int.MaxValue;
    #endregion

	#region Private Static Fields
    /// <summary>
    /// Set only at the end of a successful Awake and cleared in OnDestroy; while it is set, Awake
    /// on any other instance returns early, so the first sequencer to finish Awake becomes the
    /// singleton.
    /// </summary>
    private static AudioSequencer _instance;
	#endregion

	#region Public Static Fields
	/// <summary>
	/// Static, so subscribers stay attached across sequencer instances; raised from OnDestroy after
	/// the global audio state has been restored.
	/// </summary>
	public static event System.Action DestroyEvent;

    /// <summary>
    /// Static dictionaries keyed by track, so their contents outlive any single sequencer until
    /// entries are removed.
    /// </summary>
    public static Dictionary<AudioTrack, List<MonoBehaviour>> TrackPlayer = new Dictionary<AudioTrack, List<MonoBehaviour>>();

    public static Dictionary<AudioTrack, List<MonoBehaviour>> TrackStopper = new Dictionary<AudioTrack, List<MonoBehaviour>>();
	#endregion

    #region Event Handling
    /// <summary>
    /// Called when [destroy event].
    /// </summary>
    private static void OnDestroyEvent() {
        // The null check avoids invoking an event that has no subscribers, which would throw.
        if (DestroyEvent != null) {
            DestroyEvent();
        }
    }
    #endregion

	#region Public Static Properties
	///Returns the audio sequencer instance
	public static AudioSequencer Instance {
		get {
			// Lazily finds the first AudioSequencer in the scene and runs its Awake directly, so
			// callers can reach the singleton before Unity has called Awake on it. The result is
			// still null when no sequencer exists or when Awake bails out because the BPM is zero.
			if (_instance == null) {
				UnityEngine.Object[] objects = FindObjectsOfType(typeof(AudioSequencer));
                if (objects.Length > 0) {
                    AudioSequencer audioSequencer = (AudioSequencer)objects[0];
                    audioSequencer.Awake();
                }
			}
			return _instance;
		}
	}
	#endregion


	#region Event Handling
	/// <summary>
	/// Occurs when [audio beat].
	/// </summary>
	private event System.Action<int> AudioBeat;

	/// <summary>
	/// Occurs when [audio reset].
	/// </summary>
	private event System.Action AudioReset;

	/// <summary>
	/// Occurs when [audio playback update].
	/// </summary>
	private event System.Action<int, double> AudioPlaybackUpdate;
	#endregion
	#region Private Serialized Fields
	[SerializeField]
	private UnityEngine.Object _debugDLCScene;

	/// <summary>
	/// Beats per minute. Awake replaces it with the value from
	/// AudioTrackReplacementSettings.LoadPrefab when that value is positive, and derives _beatTime
	/// from it: 120 gives 0.5 s per beat.
	/// </summary>
	[SerializeField]
	private float _bpm = 120;

	[Range(0f, 1f)]
	[SerializeField]
	private float _overrideTracksMaxVolume = 1f;

	[Range(0f, 1f)]
	[SerializeField]
	private float _overrideEffectMaxVolume = 1f;

	/// <summary>
	/// Master list that save data indexes into: Save stores a track's position here and Load reads
	/// it back, so reordering this array changes what existing saves resolve to.
	/// </summary>
	[SerializeField]
	private AudioTrack[] _allTracks;

	[SerializeField]
	private List<AudioTrack> _ignoreTrackMaxVolumeTracks = new List<AudioTrack>();

	[SerializeField, InspectorReadOnly]
	private int _saveLoadId;

	[InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f, false)]
	[SerializeField]
	private int _loadPriority;
	#endregion

	#region Public Properties
	/// <summary>
	/// Gets the active tracks.
	/// </summary>
	/// <value>The active tracks.</value>
	public List<AudioTrack> ActiveTracks {
		// Returns the live list, not a copy, so callers that add or remove entries change what
		// Update, the reset stages and Save iterate.
		get {
			return _activeTracks;
		}
	}

	/// <summary>
	/// Gets or sets the load priority.
	/// </summary>
	/// <value>The load priority.</value>
	public int LoadPriority {
		get {
			return _loadPriority;
		}
		set {
			_loadPriority = value;
		}
	}

	/// <summary>
	/// Gets the audio effects object.
	/// </summary>
	/// <value>The audio effects object.</value>
	public GameObject AudioEffectsObject {
		get {
			// Created on first use as a child of the sequencer, so effect sources sit under one
			// object and are destroyed along with the sequencer.
			if (_audioEffectsObject == null) {
				_audioEffectsObject = new GameObject("AudioEffects");
				_audioEffectsObject.transform.parent = gameObject.transform;
			}
			return _audioEffectsObject;
		}
	}

	/// <summary>
	/// Gets the audio tracks object.
	/// </summary>
	/// <value>The audio tracks object.</value>
	public GameObject AudioTracksObject {
		get {
			// Unity's boolean conversion treats a destroyed object as missing, so a destroyed
			// container is rebuilt here just as a never-created one is.
			if (!_audioTracksObject) {
				_audioTracksObject = new GameObject("AudioTracks");
				_audioTracksObject.transform.parent = gameObject.transform;
			}
			return _audioTracksObject;
		}
	}

	/// <summary>
	/// Gets the beat time.
	/// </summary>
	/// <value>The beat time.</value>
	public float BeatTime {
		get {
			// Narrowed to float for callers working in game time; BeatTimeDsp keeps the double
			// precision used against AudioSettings.dspTime.
			return (float)_beatTime;
		}
	}

	/// <summary>
	/// Gets the beat time DSP.
	/// </summary>
	/// <value>The beat time DSP.</value>
	public double BeatTimeDsp {
		get {
			return _beatTime;
		}
	}

	/// <summary>
	/// Gets the max note offset.
	/// </summary>
	/// <value>The max note offset.</value>
	public double MaxNoteOffset { get; private set; }
	#endregion


	#region Public Methods
	/// <summary>
	/// Called when [disable].
	/// </summary>
	private void OnDisable() {
        // Start subscribes OnPauseChanged, so this detaches it; the null check covers a
        // PauseManager that no longer exists.
        if (Singleton<PauseManager>.Instance != null) {
            Singleton<PauseManager>.Instance.PauseChanged -= OnPauseChanged;
        }
    }

	/// <summary>
	/// Called when [pause changed].
	/// </summary>
	/// <param name="paused">if set to <c>true</c> [paused].</param>
	public void OnPauseChanged(bool paused) {
		IEnumerator pauseRoutine;
        if (paused) {
            pauseRoutine = StartPause();
        } else {
            pauseRoutine = EndPause();
        }
        // Any fade already running is stopped first, so a quick pause/unpause toggle never has two
        // coroutines writing AudioListener.volume and Time.timeScale at once.
        if (_pauseCoroutine != null) {
            StopCoroutine(_pauseCoroutine);
        }
        _pauseCoroutine = StartCoroutine(pauseRoutine);
    }

	/// <summary>
	/// Fades the in global volume.
	/// </summary>
	/// <param name="duration">The duration.</param>
	/// <param name="onFadeFinished">The on fade finished.</param>
	public void FadeInGlobalVolume(float duration, System.Action onFadeFinished = null) {
		// The coroutine belongs to this component, so deactivating or destroying the sequencer's
		// GameObject ends the fade before onFadeFinished runs.
		StartCoroutine(FadeInAudioListener(duration, onFadeFinished));
	}

	/// <summary>
	/// Fades the out global volume.
	/// </summary>
	/// <param name="duration">The duration.</param>
	/// <param name="onFadeFinished">The on fade finished.</param>
	public void FadeOutGlobalVolume(float duration, System.Action onFadeFinished = null) {
		StartCoroutine(FadeOutAudioListener(duration, onFadeFinished));
	}

	/// <summary>
	/// Fades the in audio listener.
	/// </summary>
	/// <returns>The in audio listener.</returns>
	/// <param name="duration">Duration.</param>
	/// <param name="onFadeFinished">On fade finished.</param>
	private IEnumerator FadeInAudioListener(float duration, System.Action onFadeFinished = null) {
		float maxListenerVolume = GameSettings.MusicVolume;
		float startTime = 0f;
		float endTime = duration;
		// Resumes from the current listener level instead of restarting at silence. With
		// MusicVolume 0.8, a current volume of 0.4 and a 2 s duration, curTime starts at 1 s and
		// the fade lasts the remaining second.
		float curTime = startTime + (AudioListener.volume / maxListenerVolume) * (endTime - startTime);
		// Claiming the fade-in flag and clearing the fade-out flag makes a running
		// FadeOutAudioListener exit on its next frame, so the newer fade takes over.
		_isListenerFadingIn = true;
		_isListenerFadingOut = false;
		while (curTime < endTime) {
			if (_isListenerFadingOut) {
				yield break;
			}
			yield return new WaitForEndOfFrame();
			curTime += Time.deltaTime;
			// Linear ramp: at curTime 1.5 of 2 s with MusicVolume 0.8, the listener sits at 0.6.
			AudioListener.volume = maxListenerVolume * (curTime / (endTime - startTime));
		}
		// Snaps to the exact target, because the last deltaTime step can overshoot the end time.
		AudioListener.volume = maxListenerVolume;
		_isListenerFadingIn = false;
		// Reached only when the ramp completes; a fade cut short by the opposite flag leaves
		// through yield break without calling back.
		if (onFadeFinished != null) {
			onFadeFinished();
		}
	}

	/// <summary>
	/// Fades the out audio listener.
	/// </summary>
	/// <returns>The out audio listener.</returns>
	/// <param name="duration">Duration.</param>
	/// <param name="onFadeFinished">On fade finished.</param>
	private IEnumerator FadeOutAudioListener(float duration, System.Action onFadeFinished = null) {
		float maxListenerVolume = GameSettings.MusicVolume;
		float startTime = duration;
		float endTime = 0f;
		// Mirror of the fade-in start: this reduces to duration * volume / MusicVolume, so at half
		// volume over 2 s the fade begins with 1 s left.
		float curTime = startTime + (1f - (AudioListener.volume / maxListenerVolume)) * (endTime - startTime);
		// Setting this flag makes a running FadeInAudioListener give up on its next frame.
		_isListenerFadingOut = true;
		_isListenerFadingIn = false;
		while (curTime > endTime) {
			if (_isListenerFadingIn) {
				yield break;
			}
			yield return new WaitForEndOfFrame();
			curTime -= Time.deltaTime;
			AudioListener.volume = maxListenerVolume * (curTime / (startTime - endTime));
		}
		// Ends at full silence rather than at the last computed step.
		AudioListener.volume = 0f;
		_isListenerFadingOut = false;
		if (onFadeFinished != null) {
			onFadeFinished();
		}
	}

	/// <summary>
	/// Starts the pause.
	/// </summary>
	/// <returns>The pause.</returns>
	private IEnumerator StartPause() {
		// Ramps from MusicVolume down to zero over _pauseFadeTime while the game is still running.
		// Time.timeScale is zeroed only after the loop, because Time.deltaTime is zero at a zero
		// time scale and the ramp would never advance.
		float maxListenerVolume = GameSettings.MusicVolume;
		float startTime = _pauseFadeTime;
		float endTime = 0f;
		float curTime = startTime;
		while (curTime > endTime) {
			yield return new WaitForEndOfFrame();
			curTime -= Time.deltaTime;
			AudioListener.volume = maxListenerVolume * (curTime / (startTime - endTime));
		}
		AudioListener.volume = 0f;
		AudioListener.pause = true;
		Time.timeScale = 0f;
	}

	/// <summary>
	/// Ends the pause.
	/// </summary>
	/// <returns>The pause.</returns>
	private IEnumerator EndPause() {
		// The time scale is restored before the ramp, because the loop advances on Time.deltaTime,
		// which stays zero while the time scale is zero.
		Time.timeScale = 1f;
		AudioListener.pause = false;
		float maxListenerVolume = GameSettings.MusicVolume;
		float startTime = 0f;
		float endTime = _pauseFadeTime;
		float curTime = startTime;
		while (curTime < endTime) {
			yield return new WaitForEndOfFrame();
			curTime += Time.deltaTime;
			AudioListener.volume = maxListenerVolume * (curTime / (endTime - startTime));
		}
		AudioListener.volume = maxListenerVolume;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected void Awake() {
        // Guards against running twice: the Instance getter may already have called Awake on this
        // object, and any later sequencer leaves the existing singleton in place.
        if (_instance != null) {
            return;
        }

        // A positive value from the replacement settings overrides the serialized BPM; otherwise a
        // scene AudioTrackReplacementSettings, if present, is initialised here.
        int bmpSetting = AudioTrackReplacementSettings.LoadPrefab();
        if (bmpSetting > 0) {
            _bpm = bmpSetting;
        } else {
            AudioTrackReplacementSettings replacementSettings = FindObjectOfType<AudioTrackReplacementSettings>();
            if (replacementSettings != null) {
                replacementSettings.InitForce();
            }
        }

        // With a zero BPM there is no beat length, so setup stops before _instance is set and
        // Instance stays null; Update also refuses to run while _beatTime is not positive.
        if (Mathf.Approximately(_bpm, 0f)) {
            return;
        }

        // Seconds per beat in DSP time: 120 BPM gives 0.5 s, and MaxNoteOffset becomes 0.45 s.
        _beatTime = 60.0 / _bpm;
        MaxNoteOffset = _beatTime * 0.9f;
        AudioListener.volume = GameSettings.MusicVolume;
        // Finished one-shot effect sources are swept once a second, starting one second after
        // Awake.
        InvokeRepeating("CleanupAudioEffects", 1f, 1f);

        // Published last, so a sequencer that returned early above never becomes the singleton.
        _instance = this;
    }
    #endregion

	#region Coroutines
	/// <summary>
	/// Start this instance.
	/// </summary>
	/// <returns>Start the instance.</returns>
	protected IEnumerator Start() {
        // Removing before adding leaves exactly one subscription, even if the handler was attached
        // already.
        if (Singleton<PauseManager>.Instance != null) {
            Singleton<PauseManager>.Instance.PauseChanged -= OnPauseChanged;
            Singleton<PauseManager>.Instance.PauseChanged += OnPauseChanged;
        }

        SaveManager.Register(this);

        // A scene opened on its own gets a fixed warmup delay; when the level-part loader is
        // running, the loop below waits for it to finish instead.
        if (!DynLevelPartManager.Loading) {
            yield return new WaitForSeconds(_warmupTimeIfSceneIsLoadedDirectly);
        }

        while (DynLevelPartManager.Loading) {
            yield return null;
        }

        // The audio clock is anchored only after both waits, and _hasLevelLoaded, which gates
        // Update and Load, becomes true only here.
        InitAudioTime();
        _hasLevelLoaded = true;
    }

	/// <summary>
	/// Inits the audio time.
	/// </summary>
	private void InitAudioTime() {
        // Scheduling starts 0.1 s from now while the first beat sits one beat away, so each
        // scheduling tick falls _beatTime - 0.1 s ahead of the beat it prepares. At 120 BPM,
        // tracks are handed beat time t0+0.5 at t0+0.1.
        _nextAudioSheduleTime = AudioSettings.dspTime + 0.1;
        _nextAudioBeatTime = AudioSettings.dspTime + _beatTime;
        _lastAudioTime = AudioSettings.dspTime;
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected void Update() {
        // Nothing runs until Start has anchored the clock and a positive beat length exists.
        if (!_hasLevelLoaded || _beatTime <= 0) {
            return;
        }

        double curAudioTime = AudioSettings.dspTime;
        // Frames where the DSP clock has not moved past the last processed time are skipped, so no
        // note window is handled twice.
        if (curAudioTime <= _lastAudioTime) {
            return;
        }

        // Scheduling tick with catch-up. With the deadline at t0+0.1, the beat at t0+0.5 and the
        // clock jumping to t0+1.2, the deadline steps 0.6, 1.1, 1.6 and the beat time 1.0, 1.5.
        // Tracks are then told to play beat _nextBeat + 2 at t0+1.5.
        if (curAudioTime >= _nextAudioSheduleTime) {
            _nextAudioSheduleTime += _beatTime;

            // Works on local copies of the beat index and beat time, so catching up here does not
            // disturb the beat-firing deadline below.
            double nextAudioBeatTime = NextAudioBeatTime;
            int beat = _nextBeat;
            while (curAudioTime >= _nextAudioSheduleTime) {
                _nextAudioSheduleTime += _beatTime;
                nextAudioBeatTime += _beatTime;
                // Wraps at int.MaxValue: a beat of int.MaxValue - 1 increments to int.MaxValue,
                // which the modulo turns into 0.
                beat = ++beat % LoopDuration;
            }
            UpdateAudioPlayback(beat, nextAudioBeatTime);
        }

        // Beats missed during a stall are counted off silently and only the latest one raises
        // events. With the deadline at 0.5, the clock at 1.2 and _nextBeat 0, the deadline moves
        // to 1.5, beat 1 fires and _nextBeat ends at 2.
        if (curAudioTime >= NextAudioBeatTime) {
            _nextAudioBeatTime = NextAudioBeatTime + _beatTime;

            while (curAudioTime >= NextAudioBeatTime) {
                _nextAudioBeatTime = NextAudioBeatTime + _beatTime;
                _nextBeat = ++_nextBeat % LoopDuration;
            }
            UpdateAudioBeatEvents(_nextBeat);
            // Advances after firing, so _nextBeat names the next beat to sound; the scheduling
            // block above reads it for the beat it hands to tracks.
            _nextBeat = ++_nextBeat % LoopDuration;
        }

        // The note window reaches back at most _maxFrameUpdateTime. With _lastAudioTime 5.0 and
        // curAudioTime 5.5, the window becomes 5.4 to 5.5, so after a long stall tracks only see
        // the last 0.1 s.
        var time = curAudioTime - _maxFrameUpdateTime;
        _lastAudioTime = time > _lastAudioTime ? time : _lastAudioTime;
        UpdateAudioNoteEvents(curAudioTime, _lastAudioTime);
        _lastAudioTime = curAudioTime;
    }

	/// <summary>
	/// Reset the specified audioTracksToPlayAfterReset and audioResetCallback.
	/// </summary>
	/// <param name="audioTracksToPlayAfterReset">Audio tracks to play after reset.</param>
	/// <param name="audioResetCallback">Audio reset callback.</param>
	/// <param name="resetAfterBeat">Reset after beat.</param>
	public void Reset(List<AudioTrack> audioTracksToPlayAfterReset = null, System.Action audioResetCallback = null, uint resetAfterBeat = 0) {
        // While a reset is pending, further calls are ignored entirely, including their track list
        // and callback.
        if (_isResetAlreadyScheduled) {
            return;
        }

        // Rewrites the caller's list in place, replacing each entry with its ReplacementRealTrack,
        // before a copy is kept below.
        if (audioTracksToPlayAfterReset != null) {
            for (int i = 0; i < audioTracksToPlayAfterReset.Count; i++) {
                AudioTrack track = audioTracksToPlayAfterReset[i];
                audioTracksToPlayAfterReset[i] = track.ReplacementRealTrack;
            }
        }

        _isResetAlreadyScheduled = true;
        _resetAfterBeat = resetAfterBeat;
        if (audioTracksToPlayAfterReset != null) {
            _audioTracksToPlayAfterReset = new List<AudioTrack>(audioTracksToPlayAfterReset);
        } else {
            _audioTracksToPlayAfterReset = new List<AudioTrack>();
        }

        // The callback joins AudioReset, which OnAudioReset clears as it raises it, so the
        // callback runs once, when Reset2 completes.
        if (audioResetCallback != null) {
            AudioReset += audioResetCallback;
        }

        // Stage one waits for the next scheduling tick. AudioPlaybackUpdate is raised by
        // UpdateAudioPlayback after tracks have been handed the upcoming beat. Removing before
        // adding avoids a double subscription.
        AudioPlaybackUpdate -= Reset1;
        AudioPlaybackUpdate += Reset1;
    }

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public void OnDestroy() {
        // Undoes any pause or fade left in global state, so destroying the sequencer mid-pause
        // does not leave game time frozen or the listener silent.
        Time.timeScale = 1f;
        AudioListener.pause = false;
        AudioListener.volume = GameSettings.MusicVolume;
        // Clearing the singleton lets the Instance getter search the scene again.
        _instance       = null;
        OnDestroyEvent();
    }

	/// <summary>
	/// Determines whether this instance is playing the specified audioTrack.
	/// </summary>
	/// <returns><c>true</c> if this instance is playing the specified audioTrack; otherwise, <c>false</c>.</returns>
	/// <param name="audioTrack">Audio track.</param>
	public bool IsPlaying(AudioTrack audioTrack) {
        // A null track counts as not playing; otherwise the query goes to the replacement track
        // and can be true only while that track is in the active list.
        if (audioTrack == null) {
            return false;
        }

        audioTrack = audioTrack.ReplacementRealTrack;
        if (ActiveTracks.Contains(audioTrack)) {
            return audioTrack.IsPlaying;
        }

        return false;
    }

	/// <summary>
	/// Determines whether this instance is muted the specified audioTrack.
	/// </summary>
	/// <returns><c>true</c> if this instance is muted the specified audioTrack; otherwise, <c>false</c>.</returns>
	/// <param name="audioTrack">Audio track.</param>
	public bool IsMuted(AudioTrack audioTrack) {
        // The defaults differ from IsPlaying: a null track reports muted, while a valid track that
        // is not active reports not muted.
        if (audioTrack == null) {
            return true;
        }

        audioTrack = audioTrack.ReplacementRealTrack;
        if (ActiveTracks.Contains(audioTrack)) {
            return audioTrack.IsMuted;
        }

        return false;
    }

	/// <summary>
	/// Play the specified audioTrack, source, volume and mute.
	/// </summary>
	/// <param name="audioTrack">Audio track.</param>
	/// <param name="source">Source.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="mute">Mute.</param>
	public void Play(AudioTrack audioTrack, MonoBehaviour source, float? volume = null, bool? mute = null) {
        if (audioTrack == null) {
            return;
        }

        if (_activeTracks == null) {
            _activeTracks = new List<AudioTrack>();
        }

        if (audioTrack.name.Contains("auto_tr")) {
            Debug.Log("sdfsfd");
        }

        // Everything after this works on the replacement track, which is what the active list
        // stores.
        audioTrack = audioTrack.ReplacementRealTrack;
        if (!_activeTracks.Contains(audioTrack)) {
            // A new track joins the active list only if Init accepts it with the given volume and
            // mute; a rejected track is dropped without notice.
            if (!audioTrack.Init(this, volume, mute)) {
                return;
            }
            _activeTracks.Add(audioTrack);
        } else {
            // An already active track is adjusted instead. The volume goes through SetVolume with
            // priority 0, which outranks the default 1000, and takes effect when the batch
            // flushes. For mute, false unmutes and true mutes.
            if (volume != null) {
                SetVolume(audioTrack, (float)volume, 0f);
            }
            if (mute != null) {
                if (!(bool)mute && mute != null) {
                    Unmute(this, audioTrack, true);
                } else {
                    Mute(this, audioTrack);
                }
            }
        }
    }

    /// <summary>
    /// Fades the in.
    /// </summary>
    /// <param name="audioTrack">Audio track.</param>
    /// <param name="fadeInDuration">Fade in duration.</param>
    /// <param name="onFadeFinished">On fade finished.</param>
    public void FadeIn(AudioTrack audioTrack, float fadeInDuration, System.Action onFadeFinished = null) {
        // Only tracks already active, after replacement, are faded; an inactive track is not
        // started, and onFadeFinished is not called.
        if (audioTrack == null) {
            return;
        }

        audioTrack = audioTrack.ReplacementRealTrack;
        if (!_activeTracks.Contains(audioTrack)) {
            return;
        }

        audioTrack.FadeIn(fadeInDuration, onFadeFinished);
    }

    /// <summary>
    /// Fades the out.
    /// </summary>
    /// <param name="audioTrack">Audio track.</param>
    /// <param name="fadeInDuration">Fade in duration.</param>
    /// <param name="onFadeFinished">On fade finished.</param>
    public void FadeOut(AudioTrack audioTrack, float fadeInDuration, System.Action onFadeFinished = null) {
        // Same rules as FadeIn: inactive tracks are left alone and their callback never runs.
        if (audioTrack == null) {
            return;
        }

        audioTrack = audioTrack.ReplacementRealTrack;
        if (!_activeTracks.Contains(audioTrack)) {
            return;
        }

        audioTrack.FadeOut(fadeInDuration, onFadeFinished);
    }

	/// <summary>
	/// Play the specified audioTracks, source, volume and mute.
	/// </summary>
	/// <param name="audioTracks">Audio tracks.</param>
	/// <param name="source">Source.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="mute">Mute.</param>
	public void Play(IEnumerable<AudioTrack> audioTracks, MonoBehaviour source, float? volume = null, bool? mute = null) {
        if (audioTracks == null) {
            return;
        }

        // Null entries are skipped; each remaining track goes through the single-track Play with
        // the same volume and mute.
        foreach (AudioTrack audioTrack in audioTracks) {
            if (audioTrack == null) {
                continue;
            }

            Play(audioTrack, source, volume, mute);
        }
    }

	/// <summary>
	/// Plaies the effect.
	/// </summary>
	/// <returns>The effect.</returns>
	/// <param name="audioEffect">Audio effect.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	public AudioSource PlayEffect(AudioEffect audioEffect, float volume = 1, bool loop = false) {
        // Returns null without playing when the effect is null, the volume is zero or negative, or
        // LoadingManager reports its loading screen.
        if (audioEffect == null || volume <= 0 || (LoadingManager.Instance != null && LoadingManager.Instance.IsDispalyingLoadingScreen)) {
            return null;
        }

        // The effect builds its AudioSource on the shared AudioEffects object; listing it in
        // _activeEffects lets CleanupAudioEffects destroy it once it stops playing.
        AudioSource source = audioEffect.Play(AudioEffectsObject, volume, loop);

        if (source) {
            _activeEffects.Add(source);
        }

        return source;
    }

	/// <summary>
	/// Plaies the effect.
	/// </summary>
	/// <param name="audioEffects">Audio effects.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	public void PlayEffect(IEnumerable<AudioEffect> audioEffects, float volume = 1, bool loop = false) {
        if (audioEffects == null) {
            return;
        }

        // Each effect is played independently, and the individual sources are not returned to the
        // caller.
        foreach (AudioEffect audioEffect in audioEffects) {
            if (audioEffect == null) {
                continue;
            }

            PlayEffect(audioEffect, volume, loop);
        }
    }

    /// <summary>
    /// Plaies the effect.
    /// </summary>
    /// <returns>The effect.</returns>
    /// <param name="audioEffect">Audio effect.</param>
    /// <param name="audioTrack">Audio track.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    public AudioSource PlayEffect(AudioEffect audioEffect, AudioTrack audioTrack, bool loop = false) {
        if (audioEffect == null) {
            return null;
        }

        // The effect matches the given track's volume while that track, compared as passed and
        // without replacement mapping, is active; otherwise it plays at full volume 1.
        if (!audioTrack || _activeTracks == null || (audioTrack && !ActiveTracks.Contains(audioTrack))) {
            return PlayEffect(audioEffect, 1f, loop);
        } else {
            return PlayEffect(audioEffect, audioTrack.GetVolume(false), loop);
        }
    }

    /// <summary>
    /// Stop the specified audioTracks and source.
    /// </summary>
    /// <param name="audioTracks">Audio tracks.</param>
    /// <param name="source">Source.</param>
    public void Stop(IEnumerable<AudioTrack> audioTracks, MonoBehaviour source) {
        if (audioTracks == null) {
            return;
        }

        // Each entry goes through Stop(track, source), which ignores nulls.
        foreach (AudioTrack audioTrack in audioTracks) {
            Stop(audioTrack, source);
        }
    }

    /// <summary>
    /// Stop the specified audioTrack and source.
    /// </summary>
    /// <param name="audioTrack">Audio track.</param>
    /// <param name="source">Source.</param>
    public void Stop(AudioTrack audioTrack, MonoBehaviour source) {
        if (audioTrack == null) {
            return;
        }

        // Only an active replacement track is stopped and removed from the list; calls for
        // inactive tracks do nothing.
        audioTrack = audioTrack.ReplacementRealTrack;
        if (!_activeTracks.Contains(audioTrack)) {
            return;
        }

        audioTrack.Stop();
        if (_activeTracks != null && _activeTracks.Contains(audioTrack)) {
            _activeTracks.Remove(audioTrack);
        }
    }

	/// <summary>
	/// Stop the specified audioTrack.
	/// </summary>
	/// <param name="audioTrack">Audio track.</param>
	public void Stop(AudioTrack audioTrack) {
        // Behaves exactly like Stop(AudioTrack, MonoBehaviour), just without a source argument.
        if (audioTrack == null) {
            return;
        }

        audioTrack = audioTrack.ReplacementRealTrack;
        if (!_activeTracks.Contains(audioTrack)) {
            return;
        }

        audioTrack.Stop();
        if (_activeTracks != null && _activeTracks.Contains(audioTrack)) {
            _activeTracks.Remove(audioTrack);
        }
    }

	/// <summary>
	/// Stop all the specified source.
	/// </summary>
	/// <param name="source">Source.</param>
	public void StopAll(MonoBehaviour source) {
        if (_activeTracks == null) {
            return;
        }

        // Copies the list first, because each Stop removes its track from _activeTracks and
        // changing a list during foreach throws.
        AudioTrack[] activeTracks = _activeTracks.ToArray();
        foreach (AudioTrack audioTrack in activeTracks) {
            Stop(audioTrack, source);
        }
    }

    /// <summary>
    /// Stops all except.
    /// </summary>
    /// <param name="audioTracks">Audio tracks.</param>
    /// <param name="source">Source.</param>
    public void StopAllExcept(IEnumerable<AudioTrack> audioTracks, MonoBehaviour source) {
        if (audioTracks == null || _activeTracks == null) {
            return;
        }

        // The exceptions are mapped to replacement tracks, so they compare against what the active
        // list holds.
        var tracksToIgnore = new List<AudioTrack>();
        foreach (AudioTrack audioTrack in audioTracks) {
            tracksToIgnore.Add(audioTrack.ReplacementRealTrack);
        }

        // Stop removes items from the list being walked, so the list is walked from the end.
        for (int i = _activeTracks.Count - 1; i >= 0; --i) {
            var activeTrack = _activeTracks[i];
            if (tracksToIgnore.Contains(activeTrack)) {
                continue;
            }

            Stop(activeTrack, source);
        }
    }

	/// <summary>
	/// Mute the specified source and audioTracks.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="audioTracks">Audio tracks.</param>
	public void Mute(MonoBehaviour source, params AudioTrack[] audioTracks) {
        if (audioTracks == null) {
            return;
        }

        // Each non-null track mutes its replacement on behalf of source; the track need not be
        // active.
        foreach (AudioTrack audioTrack in audioTracks) {
            if (audioTrack != null) {
                audioTrack.ReplacementRealTrack.Mute(source);
            }
        }
    }

	/// <summary>
	/// Mute the specified source.
	/// </summary>
	/// <param name="source">Source.</param>
	public void MuteAll(MonoBehaviour source) {
        if (_activeTracks == null) {
            return;
        }

        // Walks the live list directly; Mute only calls into the tracks and does not change
        // _activeTracks.
        foreach (AudioTrack audioTrack in _activeTracks) {
            if (audioTrack != null) {
                Mute(source, audioTrack);
            }
        }
    }

	/// <summary>
	/// Unmute the specified source and audioTrack.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="audioTrack">Audio track.</param>
	/// <param name="canStartTrack">If set to <c>true</c> can start track.</param>
	public void Unmute(MonoBehaviour source, AudioTrack audioTrack, bool canStartTrack = true) {
        if (audioTrack == null) {
            return;
        }

        audioTrack = audioTrack.ReplacementRealTrack;
        // Unmuting always reaches the replacement track. If that track is not yet active and
        // canStartTrack is true, it is then started through Play with default volume and mute.
        audioTrack.Unmute(source);
        if (_activeTracks == null || _activeTracks.Contains(audioTrack) || !canStartTrack) {
            return;
        }

        Play(audioTrack, this);
    }

	/// <summary>
	/// Unmute the specified source, audioTracks and canStartTrack.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="audioTracks">Audio tracks.</param>
	/// <param name="canStartTrack">If set to <c>true</c> can start track.</param>
	public void Unmute(MonoBehaviour source, IEnumerable<AudioTrack> audioTracks, bool canStartTrack = true) {
        if (audioTracks == null) {
            return;
        }

        // Null entries are passed through; the single-track Unmute ignores them.
        foreach (AudioTrack audioTrack in audioTracks) {
            Unmute(source, audioTrack, canStartTrack);
        }
    }

	/// <summary>
	/// Unmute the specified source.
	/// </summary>
	/// <param name="source">Source.</param>
	public void UnmuteAll(MonoBehaviour source) {
        if (_activeTracks == null) {
            return;
        }

        // Unlike Unmute, this never starts a track; it only unmutes the tracks already active for
        // source.
        foreach (AudioTrack audioTrack in _activeTracks) {
            if (audioTrack != null) {
                audioTrack.Unmute(source);
            }
        }
    }
    #endregion

	#region Private Fields
	/// <summary>
	/// Upper bound, in seconds, on how far back a note window reaches in Update.
	/// </summary>
	private float _maxFrameUpdateTime = 0.1f;
    /// <summary>
    /// Length of the pause and unpause listener fades, in seconds.
    /// </summary>
    private float _pauseFadeTime      = 0.2f;

    /// <summary>
    /// Delay before the audio clock starts when no level-part loading is in progress at Start.
    /// </summary>
    private float _warmupTimeIfSceneIsLoadedDirectly = 2f;

    /// <summary>
    /// Set while a ClenupVolumePriorities coroutine is waiting, so repeated SetVolume calls start
    /// only one flush.
    /// </summary>
    private bool _isClearingVolumePriorities = false;

    /// <summary>
    /// Tracks a pending reset will restart on beat zero: set by Reset, extended by Reset1 and
    /// cleared to null by Reset2.
    /// </summary>
    private List<AudioTrack> _audioTracksToPlayAfterReset = null;
	/// <summary>
	/// Tracks that Reset2 kept; Reset3 runs their final reset step on the following beat.
	/// </summary>
	private List<AudioTrack> _resetTracks = null;
	#endregion

    /// <summary>
    /// Sets the volume.
    /// </summary>
    /// <param name="audioTrack">Audio track.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="priority">Priority.</param>
    public void SetVolume(AudioTrack audioTrack, float volume, float priority = 1000) {
        if (audioTrack == null) {
            return;
        }

        audioTrack = audioTrack.ReplacementRealTrack;
        // Every call starts the flush coroutine, which returns at once if a flush is already
        // waiting.
        StartCoroutine(ClenupVolumePriorities());

        // The first request for a track in the current batch seeds an entry with priority
        // float.MaxValue, so that request is recorded whatever its priority.
        if (!_volumePriorities.ContainsKey(audioTrack)) {
            _volumePriorities.Add(audioTrack, new AudioPriorityVolume(float.MaxValue, volume));
        }

        // Lower numbers win and ties go to the later call. After SetVolume(t, 0.5, 1000) and
        // SetVolume(t, 0.2, 10), a later SetVolume(t, 0.9, 1000) is ignored and 0.2 is applied
        // when the batch flushes.
        if (_volumePriorities[audioTrack].Priority < priority) {
            return;
        }

        // The entry is a struct, so the dictionary hands back a copy; it must be written back for
        // the change to stick.
        var storedPriorityVolume = _volumePriorities[audioTrack];
        storedPriorityVolume.Priority = priority;
        storedPriorityVolume.Volume = volume;

        _volumePriorities[audioTrack] = storedPriorityVolume;
    }

    /// <summary>
    /// Sets the volume.
    /// </summary>
    /// <param name="audioTracks">Audio tracks.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="priority">Priority.</param>
    public void SetVolume(AudioTrack[] audioTracks, float volume, float priority = 1000) {
        if (audioTracks == null) {
            return;
        }

        // Each track goes through the single-track overload, which ignores nulls.
        for (int i = 0; i < audioTracks.Length; i++) {
            AudioTrack audioTrack = audioTracks[i];
            SetVolume(audioTrack, volume, priority);
        }
    }

    /// <summary>
    /// Sets the pan.
    /// </summary>
    /// <param name="audioTracks">Audio tracks.</param>
    /// <param name="pan">Pan.</param>
    /// <param name="priority">Priority.</param>
    public void SetPan(AudioTrack[] audioTracks, float pan, float priority = 1000) {
        if (audioTracks == null) {
            return;
        }

        for (int i = 0; i < audioTracks.Length; i++) {
            AudioTrack audioTrack = audioTracks[i];
            audioTrack = audioTrack != null ? audioTrack.ReplacementRealTrack : null;

            // Pan is applied at once rather than batched. It is skipped for a track whose pending
            // volume request in this batch has a stronger, lower priority than this call.
            if (audioTrack == null || (_volumePriorities.ContainsKey(audioTrack) && _volumePriorities[audioTrack].Priority < priority)) {
                continue;
            }

            audioTrack.SetPan(pan);
        }
    }

    /// <summary>
    /// Adds the beat event.
    /// </summary>
    /// <param name="audioBeatEvent">Audio beat event.</param>
    public static void AddBeatEvent(System.Action<int> audioBeatEvent) {
        // Static shortcut to the singleton; with no sequencer the subscription is dropped.
        // Removing before adding keeps a handler from being registered twice. Listeners receive
        // _nextBeat + 1, one more than the index passed to tracks.
        if (Instance == null) {
            return;
        }

        Instance.AudioBeat -= audioBeatEvent;
        Instance.AudioBeat += audioBeatEvent;
    }

    /// <summary>
    /// Removes the beat event.
    /// </summary>
    /// <param name="audioBeatEvent">Audio beat event.</param>
    public static void RemoveBeatEvent(System.Action<int> audioBeatEvent) {
        // Detaching a handler that was never added leaves the event unchanged.
        if (!Instance) {
            return;
        }

        Instance.AudioBeat -= audioBeatEvent;
    }

    public void SetAllAudioTracks(System.Collections.Generic.List<AudioTrack> audioTracks) {
    }

    /// <summary>
    /// Position of the exact track object in _allTracks, or -1 when it is absent; no replacement
    /// mapping is applied, and the array is copied into a list on each call.
    /// </summary>
    public int GetAudioTrackIndex(AudioTrack track) {
        return (new System.Collections.Generic.List<AudioTrack>(this._allTracks)).IndexOf(track);
    }
    
    /// <summary>
    /// Direct array access, so an index outside _allTracks throws.
    /// </summary>
    public AudioTrack GetAudioTrackByIndex(int index) {
        return this._allTracks[index];
    }

    /// <summary>
    /// Raises the soundfilter mode enabled event.
    /// </summary>
    /// <param name="activeSfmTracks">Active sfm tracks.</param>
    /// <param name="fadeOutDuration">Fade out duration.</param>
    public void OnSoundfilterModeEnabled(IEnumerable<AudioTrack> activeSfmTracks, float fadeOutDuration) {
        // A second call while the mode is active does nothing. Active tracks not listed in
        // activeSfmTracks are told to enter the mode; if activeSfmTracks is null, none are told,
        // though the mode is still marked active.
        if (_soundFilterModeActive) {
            return;
        }

        _soundFilterModeActive = true;

        foreach (AudioTrack activeTrack in _activeTracks) {
            if (activeSfmTracks != null && !activeSfmTracks.Contains(activeTrack)) {
                activeTrack.OnSoundFilterModeEnabled(fadeOutDuration);
            }
        }
    }

    /// <summary>
    /// Raises the soundfilter mode disabled event.
    /// </summary>
    /// <param name="fadeInDuration">Fade in duration.</param>
    public void OnSoundfilterModeDisabled(float fadeInDuration) {
        // Leaving the mode notifies every active track, whether or not it was told on entry.
        if (!_soundFilterModeActive) {
            return;
        }

        _soundFilterModeActive = false;

        foreach (AudioTrack activeTrack in _activeTracks) {
            activeTrack.OnSoundFilterModeDisabled(fadeInDuration);
        }
    }

    public void OnAudioVolumeChanged() {
        // Reapplies the music setting to the listener, clamped to the 0..1 range.
        AudioListener.volume = Mathf.Clamp01(GameSettings.MusicVolume);
    }

	#region Methods
	/// <summary>
	/// Resets the specified beat and nextBeatTime.
	/// </summary>
	/// <param name="beat">Beat.</param>
	/// <param name="nextBeatTime">Next beat time.</param>
	private void Reset1(int beat, double nextBeatTime) {
        // Stage one of a reset, called on every scheduling tick until its beat comes up.
        if (!_isResetAlreadyScheduled) {
            return;
        }

        // A zero _resetAfterBeat fires on the first tick; otherwise the stage fires only on a beat
        // index divisible by it. With 4, the ticks for beats 5, 6 and 7 pass and beat 8 fires.
        // _nextBeat is forced to 0, so the firing block in Update counts the coming beat from
        // zero.
        if (_resetAfterBeat == 0 || (uint)beat % _resetAfterBeat == 0) {
            _resetAfterBeat = 0;
            _nextBeat = 0;

            foreach (AudioTrack activeTrack in _activeTracks) {
                // Playing tracks flagged IsMechanic are kept through the reset alongside the
                // tracks the caller named; duplicates are not added.
                if (!activeTrack.IsPlaying || !activeTrack.IsMechanic || _audioTracksToPlayAfterReset.Contains(activeTrack)) {
                    continue;
                }

                _audioTracksToPlayAfterReset.Add(activeTrack);
            }

            if (_audioTracksToPlayAfterReset != null) {
                foreach (AudioTrack audioTrackToPlay in _audioTracksToPlayAfterReset) {

                    // Already active tracks are told to restart at beat 0 at nextBeatTime.
                    // Inactive ones are initialised and scheduled for that time, but they join
                    // _activeTracks only in Reset2.
                    if (_activeTracks.Contains(audioTrackToPlay)) {
                        audioTrackToPlay.Reset1(0, nextBeatTime);
                    } else {
                        if (audioTrackToPlay.Init(this)) {
                            audioTrackToPlay.Play(0, nextBeatTime);
                        }
                    }
                }
            }

            // Hands over to stage two, which runs on the next beat event.
            AudioPlaybackUpdate -= Reset1;
            AudioBeat -= Reset2;
            AudioBeat += Reset2;
        }
    }

	/// <summary>
	/// Resets the beat.
	/// </summary>
	/// <param name="beat">Beat.</param>
	private void Reset2(int beat) {
        // Reset2 acts only while the reset is still pending.
        if (!_isResetAlreadyScheduled) {
            return;
        }

        _resetTracks = new List<AudioTrack>();

        // Kept tracks become active first, so the loop below resets them rather than missing them.
        if (_audioTracksToPlayAfterReset != null) {
            foreach (AudioTrack audioTrack in _audioTracksToPlayAfterReset) {
                if (!_activeTracks.Contains(audioTrack)) {
                    _activeTracks.Add(audioTrack);
                }
            }
        }

        // Iterates a copy, because Stop removes entries from _activeTracks.
        AudioTrack[] activeTracks = _activeTracks.ToArray();

        foreach (AudioTrack activeTrack in activeTracks) {
            // Kept tracks get their second reset step and are remembered for Reset3; every other
            // active track is stopped.
            if (_audioTracksToPlayAfterReset != null && _audioTracksToPlayAfterReset.Contains(activeTrack)) {
                activeTrack.Reset2();
                _resetTracks.Add(activeTrack);
            } else {
                Stop(activeTrack, this);
            }
        }

        if (_audioTracksToPlayAfterReset != null) {
            _audioTracksToPlayAfterReset.Clear();
            _audioTracksToPlayAfterReset = null;
        }

        AudioBeat -= Reset2;
        AudioBeat -= Reset3;
        AudioBeat += Reset3;
        // Clearing the flag before raising AudioReset lets a callback schedule a new reset
        // straight away.
        _isResetAlreadyScheduled = false;
        OnAudioReset();
    }

	/// <summary>
	/// Resets the beat.
	/// </summary>
	/// <param name="beat">Beat.</param>
	private void Reset3(int beat) {
        // Stage three, on the beat after Reset2. It acts only once Reset2 has built _resetTracks,
        // and it unsubscribes itself after one pass.
        if (_resetTracks == null) {
            return;
        }

        foreach (AudioTrack audioTrack in _resetTracks) {
            audioTrack.Reset3();
        }

        AudioBeat -= Reset3;
    }
    #endregion

	#region Private Methods
	/// <summary>
	/// Updates the audio beat events.
	/// </summary>
	/// <param name="beat">Beat.</param>
	private void UpdateAudioBeatEvents(int beat) {
        // Global listeners get _nextBeat + 1 before tracks get beat itself; at the call from
        // Update, both start from the same _nextBeat.
        OnAudioBeat(_nextBeat + 1);

        if (ActiveTracks == null) {
            return;
        }

        // Walks the live list by index and skips destroyed entries through Unity's boolean check.
        for (int i = 0; i < ActiveTracks.Count; i++) {
            AudioTrack activeAudioTrack = ActiveTracks[i];
            if (activeAudioTrack) {
                activeAudioTrack.UpdateAudioBeatEvent(beat);
            }
        }
    }

	/// <summary>
	/// Updates the audio note events.
	/// </summary>
	/// <param name="curAudioTime">Current audio time.</param>
	/// <param name="lastAudioTime">Last audio time.</param>
	private void UpdateAudioNoteEvents(double curAudioTime, double lastAudioTime) {
        if (ActiveTracks == null) {
            return;
        }

        // Each active track receives the window from lastAudioTime to curAudioTime that Update
        // computed.
        for (int i = 0; i < ActiveTracks.Count; i++) {
            AudioTrack activeAudioTrack = ActiveTracks[i];
            if (activeAudioTrack) {
                activeAudioTrack.UpdateAudioNoteEvents(curAudioTime, lastAudioTime);
            }
        }
    }
    #endregion
    
    #region UtilMethods
    /// <summary>
    /// Hands every active track the beat index and DSP time to schedule, then raises
    /// AudioPlaybackUpdate. Because the event comes last, a pending Reset1 sees the tracks already
    /// scheduled for that beat.
    /// </summary>
    private void UpdateAudioPlayback(int beat, double nextAudioBeatTime) {
        if (_activeTracks != null) {
            for (int i = 0; i < _activeTracks.Count; i++) {
                AudioTrack activeAudioTrack = _activeTracks[i];
                if (activeAudioTrack == null) {
                    continue;
                }

                activeAudioTrack.Play(beat, nextAudioBeatTime);
            }
        }

        OnAudioPlaybackUpdate(beat, nextAudioBeatTime);
    }

    /// <summary>
    /// Spreads the same work as UpdateAudioPlayback over several frames. Each pass stops after six
    /// Play calls that return true, and passes continue until every track is handled or the DSP
    /// clock is within 0.1 s of nextAudioBeatTime. The event is raised after the loop either way.
    /// </summary>
    private IEnumerator UpdateAudioPlaybackAsync(int beat, double nextAudioBeatTime) {
        int i = 0;

        while (AudioSettings.dspTime < nextAudioBeatTime - 0.1f) {
            float maxTracksPerFrame = 0f;

            while (ActiveTracks != null && i < ActiveTracks.Count) {
                if (maxTracksPerFrame > 5f) {
                    break;
                }

                var activeAudioTrack = ActiveTracks[i++];
                if (activeAudioTrack.Play(beat, nextAudioBeatTime)) {
                    maxTracksPerFrame++;
                }
            }

            if (ActiveTracks != null && i < ActiveTracks.Count) {
                yield return null;
            } else {
                break;
            }
        }

        OnAudioPlaybackUpdate(beat, nextAudioBeatTime);
    }
    
    #endregion

    #region Coroutines
    /// <summary>
    /// Clenups the volume priorities.
    /// </summary>
    /// <returns>The vslume priorities.</returns>
    private IEnumerator ClenupVolumePriorities() {
        // Only one flush waits at a time; other calls exit here.
        if (_isClearingVolumePriorities) {
            yield break;
        }

        _isClearingVolumePriorities = true;

        int i = 0;
        // Waits seven physics steps, so volume requests made across them are collected into one
        // batch.
        while (i < 7) {
            yield return new WaitForFixedUpdate();
            i++;
        }

        // Applies each track's winning volume, then empties the dictionary so the next batch
        // starts fresh.
        foreach (AudioTrack audioTrack in _volumePriorities.Keys) {
            audioTrack.SetVolume(_volumePriorities[audioTrack].Volume);
        }

        _volumePriorities.Clear();
        _isClearingVolumePriorities = false;
    }
    #endregion	

    #region Methods
    /// <summary>
    /// Cleanups the audio effects.
    /// </summary>
    private void CleanupAudioEffects() {
        // A null list is recreated and the sweep skips that tick.
        if (_activeEffects == null) {
            _activeEffects = new List<AudioSource>();
            return;
        }

        if (_activeEffects.Count == 0) {
            return;
        }

        var destroyableEffects = new List<AudioSource>();
        for (int i = 0; i < _activeEffects.Count; i++) {
            AudioSource audioEffectSource = _activeEffects[i];
            // Destroyed sources and those still playing are left alone; a finished source is taken
            // out of the list and collected.
            if (!audioEffectSource || audioEffectSource.isPlaying) {
                continue;
            }

            _activeEffects.RemoveAt(i);
            destroyableEffects.Add(audioEffectSource);
        }

        // Destroy on an AudioSource removes only that component, not the AudioEffects object it
        // sits on.
        for (int i = 0; i < destroyableEffects.Count; i++) {
            AudioSource destroyableEffect = destroyableEffects[i];
            Destroy(destroyableEffect);
        }
    }
    #endregion
    
    #region Raising Events
    /// <summary>
    /// Raises the audio beat event.
    /// </summary>
    /// <param name="beat">Beat.</param>
    private void OnAudioBeat(int beat) {
        if (AudioBeat != null) {
            AudioBeat(beat);
        }
    }

	/// <summary>
	/// Raises the audio reset event.
	/// </summary>
	private void OnAudioReset() {
        if (AudioReset != null) {
            // The event is detached before it is invoked, so each callback runs once, and a
            // callback that subscribes again waits for the next reset.
            System.Action onAudioReset = AudioReset;
            AudioReset = null;

            onAudioReset();
        }
    }

	/// <summary>
	/// Raises the audio playback update event.
	/// </summary>
	/// <param name="beat">Beat.</param>
	/// <param name="nextBeatTime">Next beat time.</param>
	private void OnAudioPlaybackUpdate(int beat, double nextBeatTime) {
        if (AudioPlaybackUpdate != null) {
            AudioPlaybackUpdate(beat, nextBeatTime);
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// DSP time of the next beat that the firing block in Update waits for.
    /// </summary>
    public double NextAudioBeatTime {
        get { return _nextAudioBeatTime; }
    }

    public int SaveLoadID {
        get {
            return _saveLoadId;
        }
        set {
            _saveLoadId = value;
        }
    }

    /// <summary>
    /// True between OnSoundfilterModeEnabled and OnSoundfilterModeDisabled.
    /// </summary>
    public bool SoundFilterModeActive {
        get { return _soundFilterModeActive; }
    }
    #endregion

    #region ISaveLoad Implementations
    public SaveDataHolder Save() {
        // Tracks are saved by the index of their AutoTrackOriginal in _allTracks, so a save refers
        // to the base track rather than to a replacement.
        List<AudioTrack> savedTracks = new List<AudioTrack>(_allTracks);
        var savedData = new SaveDataHolder();

        // During a pending reset, the tracks to be restarted are saved together with every active
        // mechanic track; otherwise the active list is saved as it is.
        if (_isResetAlreadyScheduled) {
            var tracksToSave = new List<AudioTrack>(_audioTracksToPlayAfterReset);
            tracksToSave.AddRange(_activeTracks.Where(t => t.IsMechanic));

            // count includes tracks skipped below, so keys use the position i and may have gaps;
            // Load checks each index before reading it.
            savedData.Add("count", tracksToSave.Count);

            for (int i = 0; i < tracksToSave.Count; ++i) {
                AudioTrack track = tracksToSave[i];
                AudioTrack origTrack = track.AutoTrackOriginal;
                // Tracks flagged DontSaveStatus leave no keys; a track whose original is missing
                // from _allTracks leaves none either, and that case is logged as an error.
                if (track.DontSaveStatus) {
                    continue;
                }

                int originalIndex = savedTracks.IndexOf(origTrack);
                if (originalIndex == -1) {
                    Debug.LogError("Problem in AudioSequencer! Execute Refresh SaveLoad Stuff! (" + track.name + ")");
                } else {
                    savedData.Add("track_index_" + i, originalIndex);
                    // The volume comes from GetVolume(true) and is stored with the mute state, and
                    // Load restores both through SetPlaybackData.
                    savedData.Add("track_volume_" + i, track.GetVolume(true));
                    savedData.Add("track_mute_" + i, track.IsMuted);
                }
            }
        } else {
            // Same per-track keys as the branch above, taken from the active list.
            savedData.Add("count", _activeTracks.Count);

            for (int i = 0; i < _activeTracks.Count; ++i) {
                AudioTrack track = _activeTracks[i];
                AudioTrack origTrack = track.AutoTrackOriginal;
                if (track.DontSaveStatus) {
                    continue;
                }

                int originalIndex = savedTracks.IndexOf(origTrack);
                if (originalIndex == -1) {
                    Debug.LogError("Problem in AudioSequencer! Execute Refresh SaveLoad Stuff! (" + track.name + ")");
                } else {
                    savedData.Add("track_index_" + i, originalIndex);
                    savedData.Add("track_volume_" + i, track.GetVolume(true));
                    savedData.Add("track_mute_" + i, track.IsMuted);
                }
            }
        }
        
        return savedData;
    }

    /// <summary>
    /// The last data passed to Load, read again by OnLoadReset.
    /// </summary>
    private SaveDataHolder _savedData;

    public void Load(SaveDataHolder savedData, bool fromCheckpoint) {
        // Loads that arrive before Start has anchored the audio clock are ignored.
        if (!_hasLevelLoaded) {
            return;
        }

        // Everything currently playing is stopped before the saved tracks are restarted.
        StopAll(this);

        _savedData = savedData;
        int count = savedData.GetInt("count");
        
        for (int i = 0; i < count; ++i) {
            if (savedData.ContainsKey("track_index_" + i)) {
                AudioTrack track = _allTracks[savedData.GetInt("track_index_" + i)];

                // A saved base track is mapped through the replacement settings singleton, so it
                // restarts as its current replacement.
                track = Singleton<AudioTrackReplacementSettings>.Instance.GetReplacement(track);

                // Volume and mute are set on the track before Play adds it to the active list.
                track.SetPlaybackData(
                    savedData.GetFloat("track_volume_" + i),
                    savedData.GetBool("track_mute_" + i)
                );
                Play(track, this);
            } else {
                // An index skipped at save time only logs a warning; the remaining tracks still
                // load.
                Debug.LogWarning("Loading: missing track index " + i);
            }
        }
    }

    /// <summary>
    /// Reapplies the saved volume and mute to the base tracks in _allTracks, without replacement
    /// mapping or starting playback. It reads _savedData, which only Load sets, and expects every
    /// index from 0 to count - 1 to be present.
    /// </summary>
    private void OnLoadReset() {
        int count = _savedData.GetInt("count");
        
        for (int i = 0; i < count; ++i) {
            AudioTrack track = _allTracks[_savedData.GetInt("track_index_" + i)];

            track.SetPlaybackData(
                _savedData.GetFloat("track_volume_" + i),
                _savedData.GetBool("track_mute_" + i)
            );
        }
    }
    #endregion

	#region Private Structs (1)
	/// <summary>
	/// One pending volume request per track; a lower Priority value wins in SetVolume and SetPan.
	/// </summary>
	private struct AudioPriorityVolume {
        public float Priority;

        public float Volume;

        public AudioPriorityVolume(float priority, float volume) {
            Priority = priority;
            Volume = volume;
        }
    }
	#endregion

	#region Private Fields
	private GameObject _audioEffectsObject;
	private GameObject _audioTracksObject;
	/// <summary>
	/// Seconds per beat, derived in Awake and fixed afterwards.
	/// </summary>
	private double _beatTime;
	/// <summary>
	/// End of the last note window that Update handled.
	/// </summary>
	private double _lastAudioTime;
	private double _nextAudioBeatTime;
	/// <summary>
	/// DSP time of the next scheduling tick, which runs _beatTime - 0.1 s ahead of its beat.
	/// </summary>
	private double _nextAudioSheduleTime;
	/// <summary>
	/// Index of the next beat to fire, wrapping below int.MaxValue and set back to 0 by Reset1.
	/// </summary>
	private int _nextBeat;
	/// <summary>
	/// Set at the end of Start; gates both Update and Load.
	/// </summary>
	private bool _hasLevelLoaded;
	/// <summary>
	/// Each listener fade sets its own flag and clears the other; a running fade exits once it sees
	/// the opposite flag set.
	/// </summary>
	private bool _isListenerFadingIn;
	private bool _isListenerFadingOut;
	/// <summary>
	/// True from Reset until Reset2 completes; it blocks new resets and switches Save to its
	/// pending-reset branch.
	/// </summary>
	private bool _isResetAlreadyScheduled;

	/// <summary>
	/// Beat divisor for Reset1; 0 means the reset fires on the first scheduling tick.
	/// </summary>
	private uint _resetAfterBeat;
	private bool _soundFilterModeActive;

	private Coroutine _asyncAudioPlaybackUpdate;
	private Coroutine _pauseCoroutine;
	/// <summary>
	/// One-shot effect sources waiting for CleanupAudioEffects to destroy them once finished.
	/// </summary>
	private List<AudioSource> _activeEffects = new List<AudioSource>();
	/// <summary>
	/// Tracks the sequencer is driving; Update, the reset stages and Save all iterate this list.
	/// </summary>
	private List<AudioTrack> _activeTracks = new List<AudioTrack>();
	/// <summary>
	/// Pending volume requests per track for the current batch, flushed by ClenupVolumePriorities.
	/// </summary>
	private Dictionary<AudioTrack, AudioPriorityVolume> _volumePriorities = new Dictionary<AudioTrack, AudioPriorityVolume>();
	#endregion
}
