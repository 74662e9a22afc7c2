/*
 * Toggles a sound info mode from a button polled in FixedUpdate. Entering or leaving it fades a
 * noise track's volume, scrubs a stopped camera animation and fades the reverb through
 * ReverbFilterFader. StartSoundInfoMode and StopSoundInfoMode flip _soundInfoModeActive at once,
 * record the fade start and delta from the current volume, raise SoundInfoModeStatechanged and
 * enter FadeIn or FadeOut. FixedUpdate then advances the fade to InfoMode or Idle, and a press
 * mid-fade reverses it from the current volume. Pause, player switch, touch input and sound object
 * markers can stop the mode or toggle the reverb filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class SoundInfoModeManager : Singleton<SoundInfoModeManager>
{
    /// <summary>
    /// Raised with the new active flag each time Start or Stop changes it.
    /// </summary>
    public event Action<bool> SoundInfoModeStatechanged;

    [SerializeField]
    private AudioTrack _noiseTrack;
    [SerializeField]
    private List<AudioTrack> _dontMuteTracksOnSoundInfoMode;

    [SerializeField]
    private int _normalReverbFilterSettingIndex;
    [SerializeField]
    private int _soundFilterReverbFilterSettingIndex;

    [SerializeField]
    private float _soundInfoModeFadeInTime = 1.0f;

    [SerializeField]
    private float _soundInfoModeFadeOutTime = 1.0f;

    [SerializeField]
    private float _reverbFadeInTime = 1.0f;

    [SerializeField]
    private float _reverbFadeOutTime = 1.0f;

    [SerializeField]
    private AnimationClip _effectAnimationClip;

    private Animation _cameraAnimationObject;
    
    /// <summary>
    /// Flips as soon as Start or Stop is called, so IsInSoundInfoMode is already true during FadeIn
    /// and already false during FadeOut.
    /// </summary>
    private bool _soundInfoModeActive;
    /// <summary>
    /// Elapsed fade time; summed from Time.deltaTime inside FixedUpdate, where Unity reports the
    /// fixed step.
    /// </summary>
    private float _soundInfoModeFadeTimeTemp;

    private SoundInfoModeState _state;

    /// <summary>
    /// Fraction of the fade elapsed; also sets the animation position.
    /// </summary>
    private float _normalisedTime;
    private float _currentNoiseVolume;
    /// <summary>
    /// Fade start volume and signed distance to the target, set by CalclulateDeltas.
    /// </summary>
    private float _startNoiseVolume;
    private float _deltaNoiseVolume;

    public bool IsInSoundInfoMode
    {
        get
        {
            return _soundInfoModeActive;
        }
    }

    /// <summary>
    /// Counts overlapping trigger volumes: each enter adds one and each exit removes one, and only
    /// a positive count enables muting.
    /// </summary>
    private int _insideAudioTrigger;

    private bool _soundInfoButtonPressedAndUsableLastFrame;

    private AnimationState _animationState;

    public AudioTrack NoiseTrack
    {
        get
        {
            return _noiseTrack;
        }
        set
        {
            _noiseTrack = value;
        }
    }

    public SoundInfoModeState State
    {
        get
        {
            return _state;
        }
    }

    /// <summary>
    /// Set when a pause disabled the reverb, so that unpausing turns the reverb back on.
    /// </summary>
    private bool _soundInfoModeReactivateOnPauseEnd;

    private AudioReverbFilter _reverbFilter;

    protected override void Awake()
    {
        base.Awake();
        _reverbFilter = Camera.main.GetComponent<AudioReverbFilter>();
    }

    private void Start()
    {
        SetupAnimation();
        DieHelper.PreRespawn += SetupAnimation;

        // Keeps the noise track audible while other tracks are muted.
        _dontMuteTracksOnSoundInfoMode.Add(NoiseTrack);

        PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
        Singleton<PauseManager>.Instance.PauseChanged += InstanceOnPauseChanged;

        SoundObjectMarker.NearObjectStart += SoundObjectMarkerOnNearObjectStart;
        SoundObjectMarker.NearObjectEnd += SoundObjectMarkerOnNearObjectEnd;

        InputDeviceManager.IsTouchChanged += InputDeviceManagerOnIsTouchChanged;
    }

    /// <summary>
    /// Switching to touch input ends the mode unless a sound object is near.
    /// </summary>
    private void InputDeviceManagerOnIsTouchChanged(bool isTouch)
    {
        if (!_nearSoundObject && isTouch)
        {
            StopSoundInfoMode();
        }
    }

    private void OnDisable()
    {
        SoundObjectMarker.NearObjectStart -= SoundObjectMarkerOnNearObjectStart;
        SoundObjectMarker.NearObjectEnd -= SoundObjectMarkerOnNearObjectEnd;
        InputDeviceManager.IsTouchChanged -= InputDeviceManagerOnIsTouchChanged;
    }

    private void FixedUpdate()
    {
        bool soundInfoButtonState = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsSoundInfoModeButtonDownAndUsableFixedUpdate, this);

        if (_soundInfoButtonPressedAndUsableLastFrame && soundInfoButtonState)
        {
            Debug.Log("!!!!!!");
        }

        _soundInfoButtonPressedAndUsableLastFrame = soundInfoButtonState;

        // ReSharper disable once RedundantLogicalConditionalExpressionOperand
        if (!SingletonAutoInstance<GlobalProgressManager>.Instance.GetSetting(GlobalProgressManager.Settings.SoundFilterModeUnlocked, false) || PlayerInteractions.Instance.State == PlayerState.Beatmobile || Singleton<PauseManager>.Instance.Pause)
        {
            soundInfoButtonState = false;
        }

        // Button presses toggle: Idle and FadeOut start the mode, FadeIn and InfoMode stop it.
        switch (State)
        {
            case SoundInfoModeState.Idle:

                if (!Singleton<PauseManager>.Instance.Pause && soundInfoButtonState)
                {
                    StartSoundInfoMode();
                }

                break;
            case SoundInfoModeState.FadeIn:

                if (!Singleton<PauseManager>.Instance.Pause && soundInfoButtonState)
                {
                    StopSoundInfoMode();
                }
                else if ((_soundInfoModeFadeTimeTemp += Time.deltaTime) >= _soundInfoModeFadeInTime)
                {
                    _currentNoiseVolume = 1.0f;
                    ApplyChanges(true);
                    ChangeState(SoundInfoModeState.InfoMode);
                }
                else
                {
                    // Example: 1 s fade-in, 0.5 s elapsed, start 0.2, delta 0.8 gives volume 0.6.
                    _normalisedTime = _soundInfoModeFadeTimeTemp / _soundInfoModeFadeInTime;
                    _currentNoiseVolume = _startNoiseVolume + _deltaNoiseVolume * _normalisedTime;
                    ApplyChanges(true);
                }

                break;
            case SoundInfoModeState.InfoMode:

                if (!Singleton<PauseManager>.Instance.Pause && soundInfoButtonState)
                {
                    StopSoundInfoMode();
                }

                break;
            case SoundInfoModeState.FadeOut:

                if (!Singleton<PauseManager>.Instance.Pause && soundInfoButtonState)
                {
                    StartSoundInfoMode();
                }
                else if ((_soundInfoModeFadeTimeTemp += Time.deltaTime) >= _soundInfoModeFadeOutTime)
                {
                    // Snaps to silence at the end so rounding leaves no residue.
                    _currentNoiseVolume = 0.0f;
                    ApplyChanges(false);
                    ChangeState(SoundInfoModeState.Idle);
                }
                else
                {
                    _normalisedTime = _soundInfoModeFadeTimeTemp / _soundInfoModeFadeOutTime;
                    _currentNoiseVolume = _startNoiseVolume + _deltaNoiseVolume * _normalisedTime;
                    ApplyChanges(false);
                }

                break;
        }
    }

    public void StopSoundInfoMode()
    {
        // Calling it again while inactive does nothing.
        if (!_soundInfoModeActive)
        {
            return;
        }

        ResetTime();
        // Target 0 from the current volume, so a reversal at 0.4 fades 0.4 down to 0.
        CalclulateDeltas(0.0f);

        Singleton<ReverbFilterFader>.Instance.FadeTo(_normalReverbFilterSettingIndex, _reverbFadeOutTime);

        _soundInfoModeActive = false;
        // Re-evaluated after the flag flips so the other tracks are unmuted.
        CheckSoundFilterSoundStuff();
        OnSoundInfoModeStatechanged(_soundInfoModeActive);
        ChangeState(SoundInfoModeState.FadeOut);
    }

    public void StartSoundInfoMode()
    {
        if (_soundInfoModeActive)
        {
            return;
        }

        ResetTime();
        CalclulateDeltas(1.0f);

        Singleton<ReverbFilterFader>.Instance.FadeTo(_soundFilterReverbFilterSettingIndex, _reverbFadeInTime);

        _soundInfoModeActive = true;

        // Starts and unmutes the noise track before FadeIn raises its volume from the current
        // level.
        AudioSequencer.Instance.Play(NoiseTrack, this, 0.0f);
        AudioSequencer.Instance.Unmute(this, NoiseTrack.THToSingleArray(), true);

        CheckSoundFilterSoundStuff();
        OnSoundInfoModeStatechanged(_soundInfoModeActive);
        ChangeState(SoundInfoModeState.FadeIn);
    }

    public void SetInsideSFMAudioTrigger(bool inside)
    {
        if (inside)
        {
            _insideAudioTrigger++;
        }
        else
        {
            _insideAudioTrigger--;
        }
        // Re-evaluates muting on every trigger enter and exit.
        CheckSoundFilterSoundStuff();
    }

    private bool _nearSoundObject;

    private void SoundObjectMarkerOnNearObjectEnd()
    {
        _nearSoundObject = false;

        // Leaving a sound object stops the mode only on touch input.
        if (InputDeviceManager.IsTouch)
        {
            StopSoundInfoMode();
        }
    }

    private void SoundObjectMarkerOnNearObjectStart()
    {
        _nearSoundObject = true;
    }

    private void InstanceOnPauseChanged(bool b)
    {
        // Pause turns the reverb filter off only if the mode is active; unpause turns it back on
        // only if that pause turned it off.
        if (b && _soundInfoModeActive)
        {
            _reverbFilter.enabled = false;
            _soundInfoModeReactivateOnPauseEnd = true;
        }
        else if (!b && _soundInfoModeReactivateOnPauseEnd)
        {
            _reverbFilter.enabled = true;
            _soundInfoModeReactivateOnPauseEnd = false;
        }
    }

    private void InstanceOnPlayerSwitched()
    {
        // Switching into the Beatmobile state ends an active mode.
        if (PlayerInteractions.Instance.State == PlayerState.Beatmobile && _soundInfoModeActive)
        {
            StopSoundInfoMode();
        }
    }

    private void SetupAnimation()
    {
        _cameraAnimationObject = Camera.main.animation;

        _animationState = _cameraAnimationObject[_effectAnimationClip.name];
        _animationState.layer = 1;
        _animationState.weight = 0.5f;
        _animationState.enabled = true;
        // Speed 0 stops playback so ApplyChanges can set normalizedTime by hand.
        _animationState.speed = 0;
    }

    private void ChangeState(SoundInfoModeState newState)
    {
        _state = newState;
    }

    private void ResetTime()
    {
        _soundInfoModeFadeTimeTemp = 0.0f;
    }

    private void CalclulateDeltas(float targetNoiseVolume)
    {
        // Example: current volume 0.4 with target 1 gives start 0.4 and delta 0.6.
        _startNoiseVolume = _currentNoiseVolume;
        _deltaNoiseVolume = targetNoiseVolume - _currentNoiseVolume;
    }

    private void ApplyChanges(bool fadeIn)
    {
        AudioSequencer.Instance.SetVolume(NoiseTrack, _currentNoiseVolume, 1.0f / 0.0001f);
        // Fade-out runs the animation backwards, e.g. 0.25 elapsed gives 0.75.
        _animationState.normalizedTime = fadeIn ? _normalisedTime : 1.0f - _normalisedTime;
    }

    private void CheckSoundFilterSoundStuff()
    {
        // Mutes non-listed tracks only while the mode is on inside at least one trigger; otherwise
        // the mute is lifted.
        if (_soundInfoModeActive && _insideAudioTrigger > 0)
        {
            AudioSequencer.Instance.OnSoundfilterModeEnabled(_dontMuteTracksOnSoundInfoMode, 0.5f);
        }
        else
        {
            AudioSequencer.Instance.OnSoundfilterModeDisabled(0.5f);
        }
    }

    protected virtual void OnSoundInfoModeStatechanged(bool state)
    {
        Action<bool> handler = SoundInfoModeStatechanged;
        // Uses a local copy of the event for the null check and the call.
        if (handler != null) handler(state);
    }

    public enum SoundInfoModeState
    {
        Idle,
        FadeIn,
        InfoMode,
        FadeOut
    }
}
