/*
 * Drives a hurt screen effect from the player's health fraction by scrubbing a stopped camera
 * animation state and setting a widget's alpha. Each Update reads health, raises LowHealth or
 * HighHealth when health crosses _permanentHurtHealthPercentage, and then advances a state
 * machine. OnPlayerHurt, subscribed in Start, only ever moves the state into FadeToEffect. Update
 * then carries it on through Remain, and then either FadeToNormal or FadeToPermamnetHurt and
 * PermanentHurt, with per-phase timers that ResetTime zeroes. SetupAnimObject binds the animation
 * state that ApplyEffectValues writes, so it runs in Start and again on DieHelper.PreRespawn.
 */
using System;
using UnityEngine;

public class PostEffectManagerHurt : Singleton<PostEffectManagerHurt>
{
    [SerializeField]
    private AnimationClip _effectAnimationClip;
    [SerializeField]
    private AnimationClip _effectAnimationClipMobile;

    [InspectorReadOnly]
    [SerializeField]
    private PostEffectState _state;

    [SerializeField]
    private UIWidget _hurtTextureMobile;

    [SerializeField]
    private AnimationCurve _hurtTextureMobileAlpha;

    /// <summary>
    /// Raised once when health falls to or below the threshold; HighHealth is raised once when it
    /// rises above it again, and _lowHealth makes the two alternate.
    /// </summary>
    public static event Action LowHealth;

    public static event Action HighHealth;

    private Animation _cameraAnimationObject;
    
    /// <summary>
    /// Durations in seconds of the timed phases; FadeToPermamnetHurt reuses _fadeBackTime and its
    /// timer.
    /// </summary>
    [SerializeField]
    private float _fadeToEffectTime = 1.0f;
    [SerializeField]
    private float _remainEffectTime = 1.0f;
    [SerializeField]
    private float _fadeBackTime = 1.0f;

    [Range(0.0f, 1.0f)]
    [SerializeField]
    private float _permanentHurtHealthPercentage = 0.2f;
    
    [Range(0.0f, 1.0f)]
    [SerializeField]
    private float _initialEffectPercentage = 0.2f;

    private float _fadeToEffectTimeTemp;
    private float _remainEffectTimeTemp;
    private float _fadeBackTimeTemp;

    /// <summary>
    /// Health / MaxHealthPoints, e.g. 30 / 100 = 0.3.
    /// </summary>
    private float _normalisedHealth;
    private bool _lowHealth;

    private AnimationState _animationState;
    /// <summary>
    /// Effect level where 1 means no effect and lower values show more.
    /// </summary>
    private float _animValue = 1.0f;

    private float _healthLastFrame;
    /// <summary>
    /// Health fraction from before the latest change, used as the start of the FadeToEffect blend.
    /// </summary>
    private float _oldHealth;

    private enum PostEffectState
    {
        Idle,
        FadeToEffect,
        Remain,
        FadeToNormal,

        PermanentHurt,
        FadeToPermamnetHurt,
    }

    // Use this for initialization
    private void Start()
    {
        // Must run before any ApplyEffectValues call, which uses _animationState.
        SetupAnimObject();

        // Removing first keeps the handler from being attached twice.
        PlayerInteractions.Instance.PlayerHurt -= OnPlayerHurt;
        PlayerInteractions.Instance.PlayerHurt += OnPlayerHurt;
        DieHelper.PreRespawn += SetupAnimObject;

        ChangeState(PostEffectState.Idle);
    }

    private void OnEnable()
    {
        // The subscription waits until a PauseManager instance exists, because none may exist when
        // this is enabled.
        this.DelayUntil(() => Singleton<PauseManager>.Instance != null, () =>
        {
            Singleton<PauseManager>.Instance.PauseChanged += InstanceOnPauseChanged;
        });
    }

    private void OnDisable()
    {
        if (Singleton<PauseManager>.Instance != null)
            Singleton<PauseManager>.Instance.PauseChanged -= InstanceOnPauseChanged;
    }

    // Update is called once per frame
    private void Update()
    {
        _normalisedHealth = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this) / PlayerInteractions.Instance.MaxHealthPoints;
        // Only updates on an actual change, so _oldHealth survives later frames. For example,
        // going from 0.8 to 0.5 sets _oldHealth = 0.8, and it stays 0.8 until health moves again.
        if (Math.Abs(_normalisedHealth - _healthLastFrame) > float.Epsilon)
        {
            _oldHealth = _healthLastFrame;
        }
        _healthLastFrame = _normalisedHealth;

        // Exactly at the threshold counts as low; _lowHealth ensures each event fires once per
        // crossing.
        if (_normalisedHealth <= _permanentHurtHealthPercentage && _lowHealth == false)
        {
            _lowHealth = true;
            OnLowHealth();
        }
        else if (_normalisedHealth > _permanentHurtHealthPercentage && _lowHealth)
        {
            _lowHealth = false; 
            OnHighHealth();
        }

        if (_state == PostEffectState.Idle)
        {
            // Idle tracks health directly: at 0.6 health, normalizedTime is 0.4.
            _animValue = _normalisedHealth;
            ApplyEffectValues();
        }
        else if (_state == PostEffectState.FadeToEffect)
        {
            _fadeToEffectTimeTemp += Time.deltaTime;

            if (_fadeToEffectTimeTemp >= _fadeToEffectTime)
            {
                _animValue = _initialEffectPercentage;
                ApplyEffectValues();
                ChangeState(PostEffectState.Remain);
            }
            else
            {
                // Example: fade time 1 s, 0.25 s elapsed, _oldHealth 0.8, initial 0.2 gives 0.8 +
                // (0.2 - 0.8) * 0.25 = 0.65.
                var value = _fadeToEffectTimeTemp / _fadeToEffectTime;
                _animValue = Mathf.Lerp(_oldHealth, _initialEffectPercentage, value);
                ApplyEffectValues();
            }

        }
        else if (_state == PostEffectState.Remain)
        {
            _remainEffectTimeTemp += Time.deltaTime;

            if (_remainEffectTimeTemp >= _remainEffectTime)
            {
                // After the hold, the effect either settles at the threshold or blends back to the
                // current health.
                if (_normalisedHealth <= _permanentHurtHealthPercentage)
                {
                    _animValue = _permanentHurtHealthPercentage;
                    // Clears the timers because FadeToPermamnetHurt counts with _fadeBackTimeTemp.
                    ResetTime();
                    ChangeState(PostEffectState.FadeToPermamnetHurt);
                }
                else
                {
                    _animValue = _normalisedHealth;
                    ChangeState(PostEffectState.FadeToNormal);
                }
            }
        }
        else if (_state == PostEffectState.FadeToNormal)
        {
            _fadeBackTimeTemp += Time.deltaTime;

            if (_fadeBackTimeTemp >= _fadeBackTime)
            {
                _animValue = _normalisedHealth;
                ApplyEffectValues();
                ResetTime();
                ChangeState(PostEffectState.Idle);
            }
            else
            {
                var value = _fadeBackTimeTemp / _fadeBackTime;
                // Blends from the post-hit level toward live health, so health changes during the
                // fade move the target.
                _animValue = Mathf.Lerp(_initialEffectPercentage, _normalisedHealth, value);
                ApplyEffectValues();
            }

        }
        else if (_state == PostEffectState.FadeToPermamnetHurt)
        {
            // Health recovered to the threshold hands over to FadeToNormal.
            if (_normalisedHealth >= _permanentHurtHealthPercentage)
            {
                ChangeState(PostEffectState.FadeToNormal);
            }
            _fadeBackTimeTemp += Time.deltaTime;

            if (_fadeBackTimeTemp >= _fadeBackTime)
            {
                _animValue = _permanentHurtHealthPercentage;
                ApplyEffectValues();
                ResetTime();
                ChangeState(PostEffectState.PermanentHurt);
            }
            else
            {
                var value = _fadeBackTimeTemp / _fadeBackTime;
                // Blends from live health down to the threshold level.
                _animValue = Mathf.Lerp(_normalisedHealth, _permanentHurtHealthPercentage, value);
                ApplyEffectValues();
            }
        }
        else if (_state == PostEffectState.PermanentHurt)
        {
            // Leaves the permanent level only when health is strictly above the threshold.
            if (_normalisedHealth > _permanentHurtHealthPercentage)
            {
                ChangeState(PostEffectState.FadeToNormal);
            }
        }
    }

    /// <summary>
    /// Forces the effect off and returns to Idle, where the next Update sets the level from health
    /// again.
    /// </summary>
    public void ResetToIdle()
    {
        _animValue = 1.0f;
        ApplyEffectValues();
        ChangeState(PostEffectState.Idle);
    }

    private void InstanceOnPauseChanged(bool b)
    {
        // On pause, hides the widget and rewinds the animation. ApplyEffectValues returns early
        // while paused, so these values hold until unpause.
        if (b)
        {
            if (_hurtTextureMobile != null)
            {
                _hurtTextureMobile.alpha = 0.0f;
            }
            _animValue = 1.0f;
            _animationState.normalizedTime = 0.0f;
        }
    }

    private static void OnLowHealth()
    {
        // Copies the delegate to a local before the null check so the call uses the same value
        // that was checked.
        Action handler = LowHealth;
        if (handler != null)
        {
            handler();
        }
    }

    private static void OnHighHealth()
    {
        Action handler = HighHealth;
        if (handler != null)
        {
            handler();
        }
    }

    private void SetupAnimObject()
    {
        _cameraAnimationObject = Camera.main.animation;

        _animationState = _cameraAnimationObject[_effectAnimationClipMobile.name];
        // Speed 0 stops playback so normalizedTime can be set by hand; layer 1 and weight 0.5 set
        // how strongly it blends.
        _animationState.layer = 1;
        _animationState.weight = 0.5f;
        _animationState.enabled = true;
        _animationState.speed = 0;
    }

    private void ChangeState(PostEffectState newState)
    {
        _state = newState;
    }

    private void OnPlayerHurt(float dmg)
    {
        // Health is read again here because this event can arrive before the next Update refreshes
        // it.
        _normalisedHealth = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this) / PlayerInteractions.Instance.MaxHealthPoints;

        // change state if player gets rehurt while hurt-animation ist still running
        if (_state == PostEffectState.Idle)
        {
            ChangeState(PostEffectState.FadeToEffect);
        }
        else if (_state == PostEffectState.Remain)
        {
            ResetTime();
            ChangeState(PostEffectState.FadeToEffect);
        }
        else if (_state == PostEffectState.FadeToNormal)
        {
            ResetTime();
            ChangeState(PostEffectState.FadeToEffect);
        }
        else if (_state == PostEffectState.FadeToPermamnetHurt)
        {
            ResetTime();
            ChangeState(PostEffectState.FadeToEffect);
        }
        else if (_state == PostEffectState.PermanentHurt)
        {
            ResetTime();
            ChangeState(PostEffectState.FadeToEffect);
        }
    }

    private void ResetTime()
    {
        _fadeToEffectTimeTemp = 0.0f;
        _remainEffectTimeTemp = 0.0f;
        _fadeBackTimeTemp = 0.0f;
    }

    private void ApplyEffectValues()
    {
        // Nothing is written while paused.
        if (Singleton<PauseManager>.Instance.Pause)
        {
            return;
        }

        const float maximumRevealValueForMobileAnimation = 1.0f;
        // Example: _animValue 0.2 gives normalizedTime 0.8.
        _animationState.normalizedTime = (1.0f - _animValue) * maximumRevealValueForMobileAnimation;
        
        _hurtTextureMobile.alpha = _hurtTextureMobileAlpha.Evaluate(1.0f - _animValue);
    }
}
