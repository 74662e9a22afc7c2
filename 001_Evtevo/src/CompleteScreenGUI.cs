/*
 * Runs the level-complete screen, which counts up the run's time and collected beatpoints, lights
 * up ten record parts, and then moves on to the next level or, after the convention demo, to the
 * menu. RegisterLevelComplete picks the touch or PC widget set and subscribes to the LevelComplete
 * events. OnLevelEnd then fades the panel in, and FadeInFinished loads the level values, saves the
 * beatpoints and enters the Time step. From there, Update moves through Time, Beatpoints and
 * Finished, with ChangeState running each step's entry effects. The timers, counters and active
 * widget fields are shared between Update and ChangeState, so they must be set before the Time
 * step starts.
 */
using System.Collections;
using Managers;
using Ngui;
using TouchScript;
using UnityEngine;

/// <summary>
/// Singleton screen that stays inactive until a LevelComplete registers with it; CurrentStep tells
/// Update which phase of the count-up to run.
/// </summary>
public class CompleteScreenGUI : Singleton<CompleteScreenGUI>
{
    public enum CompleteGuiStep
    {
        None,
        Time,
        Beatpoints,
        Finished,
        EndOfStory,
        Rate
    }

    [SerializeField] private UIPanel _widgetsFadeOut;
    [SerializeField] private UIPanel _widgetsCompletePC;
    [SerializeField] private UIPanel _widgetsCompleteTouch;
    [SerializeField] private UIPanel _widgetsOutroMovie;
    [SerializeField] private GameObject _dialogOutroMovie;
    [SerializeField] private UIPanel _widgetsConventionDemoEnd;

    [SerializeField] private UILabel _beatpointsNumberLabelPC;
    [SerializeField] private UILabel _beatpointsNumberLabelTouch;
    [SerializeField] private UILabel _beatpointsLabelPC;
    [SerializeField] private UILabel _beatpointsLabelTouch;
    [SerializeField] private UISprite _beatpointsSpritePC;
    [SerializeField] private UISprite _beatpointsSpriteTouch;
    [SerializeField] private UISprite _circleSprite;

    [SerializeField] private UILabel _timeNumberLabelPC;
    [SerializeField] private UILabel _timeNumberLabelTouch;
    [SerializeField] private UILabel _timeLabelPC;
    [SerializeField] private UILabel _timeLabelTouch;
    [SerializeField] private UILabel _timeLabelNoTimePC;
    [SerializeField] private UILabel _timeLabelNoTimeTouch;
    [SerializeField] private UISprite _timeSpritePC;
    [SerializeField] private UISprite _timeSpriteTouch;

    [SerializeField, InspectorReadOnly] private string _menu = "Level_Menus";
    [SerializeField] private string _buttonFadeInAnimationName = "Button_rotate";

    [SerializeField] private UILabel _pressAnyButton;
    /// <summary>
    /// Integer rate in seconds per second, so a value of 60 counts one displayed minute in one real
    /// second.
    /// </summary>
    [SerializeField, InspectorComment("This is the speed the time will be counted up in seconds per second", .8f, .8f, .8f, false)] private int _timeCountSpeed;
    [SerializeField, InspectorComment("This is the speed the beatpoints will be counted up in beatpoints per second", .8f, .8f, .8f, false)] private int _beatpointCountSpeed;

    [SerializeField] private Animation[] _extraAnimsTouch;
    [SerializeField] private Animation[] _extraAnimsPC;
    [SerializeField] private string _extrasAnimName;
    [SerializeField] private float _fadeoutTime = 1.0f;
    [SerializeField] private float _fadeCompleteTime = 1.0f;

    /// <summary>
    /// One flag per record part, matching the ten steps in AnimateRecord and the indexes 0 to 9
    /// used on _extraAnims; once a flag is set, later calls skip that part.
    /// </summary>
    private bool[] _recordPartEnabled = new bool[10];

    [SerializeField] private GameObject _onRecordPartUnlocked;
    [SerializeField] private GameObject _onStartTimeCount;
    [SerializeField] private GameObject _onStopTimeCount;
    [SerializeField] private GameObject _onStartBeatpointCount;
    [SerializeField] private GameObject _onStopBeatpointCount;
    [SerializeField] private GameObject _touchContinueButton;

    [SerializeField] private bool _debug;

    [SerializeField] private float _scaleFactor = 1.3f;
    /// <summary>
    /// 10800 seconds, compared against the sum of the six best level times in
    /// OverallPlaytimeUnlocked.
    /// </summary>
    [SerializeField, InspectorReadOnly] private static int _achievementCompleteTime = (3 * 60 * 60); // 3 Hours

    private CompleteGuiStep _currentStep;

    public CompleteGuiStep CurrentStep
    {
        get
        {
            return _currentStep;
        }
    }

    private int _level;
    private int _elapsedSecondsBest;
    /// <summary>
    /// Displayed time so far in the Time step, counted up from 0 towards _elapsedSecondsCurrent.
    /// </summary>
    private float _time;
    /// <summary>
    /// Half-second pause after a counter reaches its target, shared by the Time and Beatpoints
    /// steps, which is why both InitializeValues and the skip path reset it.
    /// </summary>
    private float _delay;
    private int _collectedBeatpoints;
    private int _allBeatpoints;
    /// <summary>
    /// Float counter for the beatpoint count-up; it is floored for display and divided by
    /// _allBeatpoints to drive the record parts.
    /// </summary>
    private float _beatpoints;
    private float _percentage;
    /// <summary>
    /// Copied from LevelComplete.TimeToChangeLevel; the Finished step ignores input until it has
    /// counted down to zero.
    /// </summary>
    private float _timeToChangeLevel;
    private LevelComplete _levelComplete;
    private bool _completeTime;
    private int _elapsedSecondsCurrent;

    private Vector3 _timeLabelOriginalScale;
    private Vector3 _timeSpriteOriginalScale;
    private Vector3 _beatpointsLabelOriginalScale;
    private Vector3 _beatpointsSpriteOriginalScale;
    private Vector3 _circleSpriteOriginalScale;

    private float _factor;
    private UIRoot _root;
    /// <summary>
    /// The fields from here to _extraAnims are filled by RegisterLevelComplete from either the
    /// touch or the PC serialized set, so Update and ChangeState work the same on both devices.
    /// </summary>
    private UIPanel _widgetsComplete;
    private UIWidget _beatpointsLabel;
    private UILabel _beatpointsNumberLabel;
    private UIWidget _beatpointsSprite;
    private UILabel _timeLabelNoTime;
    private UIWidget _timeLabel;
    private UILabel _timeNumberLabel;
    private UIWidget _timeSprite;
    private Animation[] _extraAnims;
    /// <summary>
    /// Set by the touch continue button's click handler and read in the Finished and EndOfStory
    /// steps.
    /// </summary>
    private bool _continuePressed;

    public UIPanel WidgetsComplete
    {
        get
        {
            return _widgetsComplete;
        }
    }

    public UIPanel WidgetsFadeOut
    {
        get
        {
            return _widgetsFadeOut;
        }
    }

    /// <summary>
    /// Hides the screen at startup; RegisterLevelComplete reactivates it.
    /// </summary>
    private void Start()
    {
        _factor = 16.0f / 9.0f;
        _root = NGUITools.FindInParents<UIRoot>(gameObject);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the entry effects of the new step and only then stores it, so Update handles the new
    /// step from the next frame. Each step enlarges the widgets being counted and shrinks the
    /// previous step's widgets back to the scale saved in RegisterLevelComplete.
    /// </summary>
    private void ChangeState(CompleteGuiStep newState)
    {
        switch (newState)
        {
            case CompleteGuiStep.Time:
                if (_onStartTimeCount != null)
                {
                    TriggerUtility.Trigger(_onStartTimeCount, this);
                }
                // The time widgets only pulse when a complete time was recorded; otherwise Update
                // skips the count and leaves them at normal size.
                if (_completeTime)
                {
                    AnimateWidgetScale(_timeLabel, _timeLabelOriginalScale, _scaleFactor);
                    AnimateWidgetScale(_timeSprite, _timeSpriteOriginalScale, _scaleFactor);
                }
                break;
            case CompleteGuiStep.Beatpoints:
                // The playtime achievement is checked here, after FadeInFinished, because
                // SaveBeatpoints has run and the level's best time may already be stored.
                if (OverallPlaytimeUnlocked())
                {
                    Achievements.UnlockAchievement(Achievement.Challenge_Time);
                }
                if (_onStartBeatpointCount != null)
                {
                    TriggerUtility.Trigger(_onStartBeatpointCount, this);
                }
                if (_completeTime)
                {
                    AnimateWidgetScale(_timeLabel, _timeLabelOriginalScale, 1.0f);
                    AnimateWidgetScale(_timeSprite, _timeSpriteOriginalScale, 1.0f);
                }
                AnimateWidgetScale(_beatpointsLabel, _beatpointsLabelOriginalScale, _scaleFactor);
                AnimateWidgetScale(_beatpointsSprite, _beatpointsSpriteOriginalScale, _scaleFactor);
                if (_circleSprite != null)
                {
                    AnimateWidgetScale(_circleSprite, _circleSpriteOriginalScale, _scaleFactor);
                }
                break;
            case CompleteGuiStep.Finished:
                // On touch, the button's fade-in clip starts at its end with speed -1, and Sample
                // applies that first pose before Play runs the clip backwards. On PC, the
                // press-any-button label fades to full alpha over one second.
                if (InputDeviceManager.IsTouch)
                {
                    AnimationState anim = _touchContinueButton.animation[_buttonFadeInAnimationName];
                    anim.time = anim.length;
                    anim.speed = -1;
                    _touchContinueButton.animation.Sample();
                    _touchContinueButton.animation.Play(_buttonFadeInAnimationName);
                }
                else
                {
                    TweenAlpha.Begin(_pressAnyButton.gameObject, 1.0f, 1.0f);
                }
                if (AllExtrasUnlocked())
                {
                    Achievements.UnlockAchievement(Achievement.Challenge_Unlock);
                }
                AnimateWidgetScale(_beatpointsLabel, _beatpointsLabelOriginalScale, 1.0f);
                AnimateWidgetScale(_beatpointsSprite, _beatpointsSpriteOriginalScale, 1.0f);
                if (_circleSprite != null)
                {
                    AnimateWidgetScale(_circleSprite, _circleSpriteOriginalScale, 1.0f);
                }
                break;
            case CompleteGuiStep.EndOfStory:
                break;
        }
        _currentStep = newState;
    }

    /// <summary>
    /// Per-frame driver of the step machine. The format string is rebuilt each frame from the
    /// localized MIN and SEC words, and {1:00} pads the seconds to two digits.
    /// </summary>
    private void Update()
    {
        string format = "{0} " + Localization.instance.Get("MIN") + " {1:00} " + Localization.instance.Get("SEC");
        switch (CurrentStep)
        {
            case CompleteGuiStep.Time:
                // Without a complete level time there is nothing to count: the label shows "---",
                // the no-time label takes the number label's alpha, and the screen moves straight
                // to beatpoints.
                if (_completeTime == false)
                {
                    if (_onStopTimeCount != null)
                    {
                        TriggerUtility.Trigger(_onStopTimeCount, this);
                    }
                    _timeNumberLabel.text = "---";
                    _timeLabelNoTime.alpha = _timeNumberLabel.alpha;
                    ChangeState(CompleteGuiStep.Beatpoints);
                    break;
                }
                // The skip key jumps to the final time; the format uses only the first two
                // arguments, so the best-time values are not shown.
                if (UICamera.AcceptInput && cInput.IsSkipKeyPressed())
                {
                    if (_onStopTimeCount != null)
                    {
                        TriggerUtility.Trigger(_onStopTimeCount, this);
                    }
                    _timeNumberLabel.text = string.Format(format, _elapsedSecondsCurrent / 60, _elapsedSecondsCurrent % 60, _elapsedSecondsBest / 60, _elapsedSecondsBest % 60);
                    ChangeState(CompleteGuiStep.Beatpoints);
                }
                else
                if (_time < _elapsedSecondsCurrent)
                {
                    _time = _time + _timeCountSpeed * Time.deltaTime;
                    if (_time > _elapsedSecondsCurrent)
                    {
                        _time = _elapsedSecondsCurrent;
                        _delay = .5f;
                        if (_onStopTimeCount != null)
                        {
                            TriggerUtility.Trigger(_onStopTimeCount, this);
                        }
                    }
                    int timeValue = Mathf.FloorToInt(_time);
                    _timeNumberLabel.text = string.Format(format, timeValue / 60, timeValue % 60);
                }
                else
                {
                    if (_delay > 0)
                    {
                        _delay -= Time.deltaTime;
                    }
                    else
                    {
                        _timeNumberLabel.text = string.Format(format,
                                _elapsedSecondsCurrent / 60, _elapsedSecondsCurrent % 60, _elapsedSecondsBest / 60, _elapsedSecondsBest % 60);
                        ChangeState(CompleteGuiStep.Beatpoints);
                    }
                }
                break;
            case CompleteGuiStep.Beatpoints:
                // Skipping writes the final count and sets every reached record part directly to
                // its end state with no unlock trigger, then enters Finished in the same frame.
                if (UICamera.AcceptInput && cInput.IsSkipKeyPressed())
                {
                    if (_onStopBeatpointCount != null)
                    {
                        TriggerUtility.Trigger(_onStopBeatpointCount, this);
                    }
                    _beatpointsNumberLabel.text = string.Format("{0} / {1}", _collectedBeatpoints, _allBeatpoints);
                    _delay = 0;
                    _percentage = (float)_collectedBeatpoints / (float)_allBeatpoints;
                    AnimateRecord(_percentage, false);
                    ChangeState(CompleteGuiStep.Finished);
                }
                else if (_beatpoints < _collectedBeatpoints)
                {
                    _beatpoints = _beatpoints + _beatpointCountSpeed * Time.deltaTime;
                    if (_beatpoints > _collectedBeatpoints)
                    {
                        _beatpoints = _collectedBeatpoints;
                        _delay = .5f;
                        if (_onStopBeatpointCount != null)
                        {
                            TriggerUtility.Trigger(_onStopBeatpointCount, this);
                        }
                    }
                    _beatpointsNumberLabel.text = string.Format("{0} / {1}", Mathf.FloorToInt(_beatpoints), _allBeatpoints);
                    _percentage = _beatpoints / _allBeatpoints;
                    AnimateRecord(_percentage);
                }
                else
                {
                    if (_delay > 0)
                    {
                        _delay -= Time.deltaTime;
                    }
                    else
                    {
                        _percentage = (float)_collectedBeatpoints / (float)_allBeatpoints;
                        ChangeState(CompleteGuiStep.Finished);
                    }
                }
                break;
            case CompleteGuiStep.Finished:
                // The countdown blocks input first, so a key held from gameplay can't skip the
                // screen the moment it appears.
                if (_timeToChangeLevel > 0)
                {
                    _timeToChangeLevel -= Time.deltaTime;
                }
                else if (UICamera.AcceptInput && (Input.anyKeyDown || (InputDeviceManager.IsTouch && _continuePressed)))
                {
                    _levelComplete.LoadNextLevel();
                }
                break;
            case CompleteGuiStep.EndOfStory:
                // Before leaving for the menu, this undoes what the pause handling may have left:
                // the overlay handler, blocked input, a changed timeScale and the audio volume.
                if (UICamera.AcceptInput && (Input.anyKeyDown || (InputDeviceManager.IsTouch && _continuePressed)))
                {
                    if (PauseManager.Instance != null)
                    {
                        SystemOverlay.SystemOverlayDeactivated -= PauseManager.Instance.PauseOff;
                    }
                    UICamera.AcceptInput = true;
                    Time.timeScale = 1.0f;
                    AudioListener.volume = GameSettings.MusicVolume;
                    Application.LoadLevel(_menu);
                }
                break;
        }
    }

    /// <summary>
    /// Splits the record into ten parts with thresholds 0.1, 0.2, up to 0.9, and then about 0.9999.
    /// The final threshold is pulled just under 1 so that a full ratio still reaches the last part
    /// despite float rounding in the repeated additions. For example, 0.45 enables indexes 0 to 3.
    /// </summary>
    private void AnimateRecord(float percentage, bool animate = true)
    {
        float targetPercentage = 0.1f;
        for (int index = 0; index < 10; index++)
        {
            AnimateRecordInternal(percentage, targetPercentage, animate, ref _recordPartEnabled[index], index);
            targetPercentage += 0.1f;
            if (index == 8)
            {
                targetPercentage -= 0.0001f;
            }
        }
    }

    /// <summary>
    /// The ref points straight at the _recordPartEnabled entry, so setting it here marks that part
    /// permanently. With animate true the unlock clip plays and the trigger fires; with animate
    /// false only the clip time is set to 1.0.
    /// </summary>
    private void AnimateRecordInternal(float percentage, float targetPercentage, bool animate, ref bool recordPartEnabled, int index)
    {
        if (!recordPartEnabled)
        {
            Debug.Log(index + ": " + percentage + " >= " + targetPercentage + " -> " + (percentage >= targetPercentage));
        }
        if (!recordPartEnabled && percentage  >= targetPercentage)
        {
            recordPartEnabled = true;
            if (animate)
            {
                _extraAnims[index].Play(_extrasAnimName);
                TriggerUtility.Trigger(_onRecordPartUnlocked, this);
            }
            else
            {
                _extraAnims[index][_extrasAnimName].time = 1.0f;
            }
        }
    }

    private void SetRecordPart(UIWidget recordPart)
    {
        recordPart.alpha = 1;
    }

    private IEnumerator AnimateRecordPart(UIWidget recordPart)
    {
        TriggerUtility.Trigger(_onRecordPartUnlocked, this);
        Vector3 scale = recordPart.transform.localScale;
        TweenAlpha.Begin(recordPart.gameObject, 0.2f, 1);
        TweenScale.Begin(recordPart.gameObject, 0.2f, scale * 1.3f);
        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(recordPart.gameObject, 0.4f, scale);
        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Tweens over 0.2 s relative to the saved original scale rather than the current scale, so
    /// repeated calls never grow a widget cumulatively.
    /// </summary>
    private void AnimateWidgetScale(UIWidget widget, Vector3 originalScale, float scaleFactor)
    {
        TweenScale.Begin(widget.gameObject, 0.2f, originalScale * scaleFactor);
    }

    /// <summary>
    /// Must run before LevelComplete raises FadeOut or LevelEnd, because it activates the screen,
    /// chooses the device's widget set, and records the original scales that AnimateWidgetScale
    /// depends on.
    /// </summary>
    public void RegisterLevelComplete(LevelComplete levelComplete)
    {
        gameObject.SetActive(true);

        if (InputDeviceManager.IsTouch)
        {
            NGUITools.SetActiveSelf(_widgetsCompleteTouch.gameObject, true);
            NGUITools.SetActiveChildren(_widgetsCompleteTouch.gameObject, true);
            NGUITools.SetActiveSelf(_widgetsCompletePC.gameObject, false);
            NGUITools.SetActiveChildren(_widgetsCompletePC.gameObject, false);
            _widgetsComplete = _widgetsCompleteTouch;
            _beatpointsLabel = _beatpointsLabelTouch;
            _beatpointsNumberLabel = _beatpointsNumberLabelTouch;
            _beatpointsSprite = _beatpointsSpriteTouch;
            _timeLabelNoTime = _timeLabelNoTimeTouch;
            _timeLabel = _timeLabelTouch;
            _timeNumberLabel = _timeNumberLabelTouch;
            _timeSprite = _timeSpriteTouch;
            _extraAnims = _extraAnimsTouch;
            UIEventListener.Get(_touchContinueButton).onClick += o =>
            {
                _continuePressed = true;
            };
        }
        else
        {
            NGUITools.SetActiveSelf(_widgetsCompleteTouch.gameObject, false);
            NGUITools.SetActiveChildren(_widgetsCompleteTouch.gameObject, false);
            NGUITools.SetActiveSelf(_widgetsCompletePC.gameObject, true);
            NGUITools.SetActiveChildren(_widgetsCompletePC.gameObject, true);
            _widgetsComplete = _widgetsCompletePC;
            _beatpointsLabel = _beatpointsLabelPC;
            _beatpointsNumberLabel = _beatpointsNumberLabelPC;
            _beatpointsSprite = _beatpointsSpritePC;
            _timeLabelNoTime = _timeLabelNoTimePC;
            _timeLabel = _timeLabelPC;
            _timeNumberLabel = _timeNumberLabelPC;
            _timeSprite = _timeSpritePC;
            _extraAnims = _extraAnimsPC;
        }

        // Original scales are read here, before any tween has run, so later tweens can return the
        // widgets to these exact sizes.
        _timeLabelOriginalScale = _timeLabel.transform.localScale;
        _timeSpriteOriginalScale = _timeSprite.transform.localScale;
        _beatpointsLabelOriginalScale = _beatpointsLabel.transform.localScale;
        _beatpointsSpriteOriginalScale = _beatpointsSprite.transform.localScale;
        if (_circleSprite != null)
        {
            _circleSpriteOriginalScale = _circleSprite.transform.localScale;
        }

        _timeToChangeLevel = levelComplete.TimeToChangeLevel;
        _levelComplete = levelComplete;
        // Removing each handler before adding it keeps one subscription even if the same
        // LevelComplete registers again.
        levelComplete.FadeOut -= OnFadeOut;
        levelComplete.FadeOut += OnFadeOut;
        levelComplete.LevelEnd -= OnLevelEnd;
        levelComplete.LevelEnd += OnLevelEnd;
    }

    /// <summary>
    /// When an outro video is shown, the fade-out panel is left alone.
    /// </summary>
    void OnFadeOut()
    {
        if (_levelComplete.ShowOutroVideo == false)
        {
            NGUITools.SetActive(WidgetsFadeOut.gameObject, true);
            StartCoroutine(Fade(0f, 1f, _fadeoutTime, WidgetsFadeOut));
        }
    }

    /// <summary>
    /// Re-adds PauseOff once, using the same remove-then-add pattern, then resets the labels to
    /// zero and "---" before the panel becomes visible. FadeInFinished starts the count-up only
    /// after the fade ends.
    /// </summary>
    void OnLevelEnd()
    {
        if (PauseManager.Instance != null)
        {
            SystemOverlay.SystemOverlayDeactivated -= PauseManager.Instance.PauseOff;
            SystemOverlay.SystemOverlayDeactivated += PauseManager.Instance.PauseOff;
        }

        NGUITools.SetActive(_widgetsComplete.gameObject, true);

        SetBeatpointText();
        SetTimeText();
        _pressAnyButton.alpha = 0;
        StartCoroutine(Fade(0f, 1f, _fadeCompleteTime, WidgetsComplete, FadeInFinished));
    }

    private void StopTween(UITweener tween)
    {
        if (tween != null && tween.enabled)
        {
            tween.enabled = false;
        }
    }

    /// <summary>
    /// The order matters: InitializeValues must fill _level and _collectedBeatpoints before
    /// SaveBeatpoints reads them, and both must run before the Time step starts counting.
    /// </summary>
    private void FadeInFinished()
    {
        InitializeValues();
        SaveBeatpoints();
        ChangeState(CompleteGuiStep.Time);
    }

    /// <summary>
    /// Only a higher count overwrites the stored record for the level, so a weaker run keeps the
    /// earlier best.
    /// </summary>
    private void SaveBeatpoints()
    {
        if (_collectedBeatpoints > PlayerLevelRecords.GetBeatpoints(_level))
        {
            PlayerLevelRecords.SetBeatpoints(_level, _collectedBeatpoints);
        }
    }

    /// <summary>
    /// Reads the active level, best and current times, and beatpoint totals from the managers, and
    /// resets the counters and delay so each run counts from zero.
    /// </summary>
    private void InitializeValues()
    {
        _level = (int)LevelProgressManager.Instance.ActiveLevel;
        _elapsedSecondsBest = PlayerLevelRecords.GetBestTimeComplete(_level);
        _completeTime = LevelTimeManager.Instance.CompleteLevelTime;
        _elapsedSecondsCurrent = LevelTimeManager.Instance.GetCompleteTime();
        _time = 0;
        _collectedBeatpoints = BeatpointManager.Instance.CollectedBeatpoints;
        _allBeatpoints = BeatpointManager.Instance.BeatPointCount;
        _delay = 0;
        _beatpoints = 0;
    }

    private void SetTimeText()
    {
        _timeNumberLabel.text = "---";
        _timeLabelNoTime.alpha = 0;
    }

    private void SetBeatpointText()
    {
        int beatpointCount = BeatpointManager.Instance.BeatPointCount;
        _beatpointsNumberLabel.text = string.Format("{0} / {1}", 0, beatpointCount);
    }

    /// <summary>
    /// Advances i by deltaTime / time each frame and lerps the panel alpha, calling fadeFinished
    /// after the frame where i reaches 1. For example, time 1.0 at 60 fps takes about 60 frames.
    /// </summary>
    private IEnumerator Fade(float from, float to, float time, UIPanel panel, System.Action fadeFinished = null)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            panel.alpha = Mathf.Lerp(from, to, i);
            yield return null;
        }
        if (fadeFinished != null)
        {
            fadeFinished();
        }
    }

    /// <summary>
    /// Counts each of levels 1 to 6 as the best beatpoints over the level total, times 10 and
    /// truncated, with a zero total counting 0. Only a sum of 60 passes, so one level at 19/20
    /// gives 9 and the result is false.
    /// </summary>
    public static bool AllExtrasUnlocked()
    {
        float level1 = 0;
        if (PlayerLevelRecords.GetTotalLevelBeatpoints(1) > 0)
        {
            level1 = (float)PlayerLevelRecords.GetBeatpoints(1) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(1);
        }
        float level2 = 0;
        if (PlayerLevelRecords.GetTotalLevelBeatpoints(2) > 0)
        {
            level2 = (float)PlayerLevelRecords.GetBeatpoints(2) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(2);
        }
        float level3 = 0;
        if (PlayerLevelRecords.GetTotalLevelBeatpoints(3) > 0)
        {
            level3 = (float)PlayerLevelRecords.GetBeatpoints(3) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(3);
        }
        float level4 = 0;
        if (PlayerLevelRecords.GetTotalLevelBeatpoints(4) > 0)
        {
            level4 = (float)PlayerLevelRecords.GetBeatpoints(4) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(4);
        }
        float level5 = 0;
        if (PlayerLevelRecords.GetTotalLevelBeatpoints(5) > 0)
        {
            level5 = (float)PlayerLevelRecords.GetBeatpoints(5) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(5);
        }
        float level6 = 0;
        if (PlayerLevelRecords.GetTotalLevelBeatpoints(6) > 0)
        {
            level6 = (float)PlayerLevelRecords.GetBeatpoints(6) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(6);
        }

        int level1Rest = (int)(level1 * 10f);
        int level2Rest = (int)(level2 * 10f);
        int level3Rest = (int)(level3 * 10f);
        int level4Rest = (int)(level4 * 10f);
        int level5Rest = (int)(level5 * 10f);
        int level6Rest = (int)(level6 * 10f);
        int total = level1Rest + level2Rest + level3Rest + level4Rest + level5Rest + level6Rest;

        if (total == (10 * 6))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any level without a positive best time fails at once. Otherwise the six times are summed;
    /// for example, six runs of 1800 s give 10800, which still passes.
    /// </summary>
    public static bool OverallPlaytimeUnlocked()
    {
        int timeLevel1 = PlayerLevelRecords.GetBestTimeComplete(1);
        if (timeLevel1 <= 0)
        {
            return false;
        }
        int timeLevel2 = PlayerLevelRecords.GetBestTimeComplete(2);
        if (timeLevel2 <= 0)
        {
            return false;
        }
        int timeLevel3 = PlayerLevelRecords.GetBestTimeComplete(3);
        if (timeLevel3 <= 0)
        {
            return false;
        }
        int timeLevel4 = PlayerLevelRecords.GetBestTimeComplete(4);
        if (timeLevel4 <= 0)
        {
            return false;
        }
        int timeLevel5 = PlayerLevelRecords.GetBestTimeComplete(5);
        if (timeLevel5 <= 0)
        {
            return false;
        }
        int timeLevel6 = PlayerLevelRecords.GetBestTimeComplete(6);
        if (timeLevel6 <= 0)
        {
            return false;
        }

        int totalTime = timeLevel1 + timeLevel2 + timeLevel3 +
                        timeLevel4 + timeLevel5 + timeLevel6;

        Debug.Log("Complete Time for Achievements: " + totalTime);
        if (totalTime <= _achievementCompleteTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the demo-end panel, fades it in over one second, and after 5 s switches to EndOfStory,
    /// where any input returns to the menu.
    /// </summary>
    public void ConventionDemoEnd()
    {
        NGUITools.SetActive(_widgetsConventionDemoEnd.gameObject, true);
        TweenAlpha.Begin(_widgetsConventionDemoEnd.gameObject, 1.0f, 1.0f);
        this.DelayExec(5.0f, () => ChangeState(CompleteGuiStep.EndOfStory));
    }
}
