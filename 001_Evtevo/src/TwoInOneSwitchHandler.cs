/*
 * Handles a change between tablet and non-tablet mode. In menu mode or while paused, it only
 * switches the input device. Otherwise it blocks the four action inputs, freezes the player and
 * pauses audio. It then fades in that mode's panel and switches input once the show animation
 * ends. It waits for a key, plays the hide animation, and restores everything. _panelShowing and
 * _forceContinue let a change that arrives while the panel is up re-show the panel for the newest
 * mode once hiding finishes.
 */
using System.Collections;
using UnityEngine;

public class TwoInOneSwitchHandler : Singleton<TwoInOneSwitchHandler>
{
    [SerializeField]
    private UIPanel _switchPanelTablet;
    [SerializeField]
    private UIPanel _switchPanelNonTablet;

    [SerializeField]
    private string _showStateName;
    [SerializeField]
    private string _hideStateName;
    [SerializeField]
    private string _startStateName = "Start";
    [SerializeField]
    private string _CircleStateName = "Circle_Tap_new";

    [SerializeField]
    private Animator _circleAnimTablet;

    [SerializeField]
    private UIButtonSound _tapSound;
    [SerializeField]
    private UIButtonSound _hideSound;

    [SerializeField]
    private bool _menuMode;

    /// <summary>
    /// Static, so the last seen mode is kept across instances.
    /// </summary>
    private static TwoInOneUtil.TwoInOneMode? _activeMode;
    private bool _playerFreezeState;

    private Camera[] _cameras;
    private bool _forceContinue;
    private bool _panelShowing;

    private void Start()
    {
       
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void StartCircleAnim()
    {
        _circleAnimTablet.Play(_CircleStateName);
    }

    private void InstanceOnModeChanged(TwoInOneUtil.TwoInOneMode twoInOneMode)
    {
        // This is true only when a mode was already recorded, so the very first notification just
        // stores the mode and returns.
        bool first = _activeMode.HasValue;
        _activeMode = twoInOneMode;

        if (!first)
        {
            return;
        }
        

        if (_menuMode || (Singleton<PauseManager>.Instance != null && Singleton<PauseManager>.Instance.Pause))
        {
            SetInput();
        }
        else
        {
            // The panel is already up. _activeMode now holds the new mode, and the flag makes
            // FadeOut dismiss the panel and show it again for that mode.
            if (_panelShowing)
            {
                Debug.Log("Force Switch!");
                _forceContinue = true;
                return;
            }
            _panelShowing = true;

            //------------------
            //FIX: Pickup drop when frozen
            //------------------
            PlayerInteractions.Instance.DropPickupForced();

            // The four action inputs stay unusable until FadeOut re-enables them one frame after
            // the player is unfrozen.
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsActionButtonUsable, false, this);
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsAttackButtonUsable, false, this);
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsSoundInfoModeUsable, false, this);
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, false, this);

            // Stores whether the player was already frozen, so only a freeze made here is undone
            // later.
            _playerFreezeState = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this);
            if (!_playerFreezeState)
            {
                PlayerInteractions.Instance.FreezePlayer(gameObject, true, -1f, false);
            }

            if (_cameras != null)
            {
                foreach (Camera camera in _cameras)
                {
                    // The main camera is left enabled.
                    if (camera == null || camera == Camera.main)
                    {
                        continue;
                    }
                    camera.enabled = false;
                }
            }

            AudioSequencer.Instance.OnPauseChanged(true);

            switch (twoInOneMode)
            {
                case TwoInOneUtil.TwoInOneMode.Tablet:
                    StartCoroutine(FadeIn(_switchPanelTablet));
                    break;
                case TwoInOneUtil.TwoInOneMode.NonTablet:
                    StartCoroutine(FadeIn(_switchPanelNonTablet));
                    break;
            }
        }
    }

    private IEnumerator FadeIn(UIPanel panelToFade)
    {
        // Real time is used, so the timing does not depend on Time.timeScale.
        float time = Time.realtimeSinceStartup;

        panelToFade.gameObject.SetActive(true);

        Animator animator = panelToFade.GetComponentInChildren<Animator>();
        animator.Play(_showStateName);

        AnimationInfo[] clipState = animator.GetCurrentAnimationClipState(0);
        // After Play, the animator may report no clip on layer 0 for a few frames, so this waits
        // until one appears.
        while (clipState.Length == 0)
        {
            yield return null;
            clipState = animator.GetCurrentAnimationClipState(0);
        }

        float length = clipState[0].clip.length;

        // Counts the clip length down by real elapsed time per frame; a 1.5-second clip at 60 fps
        // runs about 90 frames.
        while (length > 0)
        {
            yield return null;
            float dif = Time.realtimeSinceStartup - time;
            time = Time.realtimeSinceStartup;
            length -= dif;
        }

        // The input device is switched as soon as the show animation ends, before the wait for the
        // player.
        SetInput();

        StartCoroutine(FadeOut(panelToFade));
    }

    private IEnumerator FadeOut(UIPanel panelToFade)
    {
        // Waits until any key is held or a newer mode change forces the panel to continue.
        while (!Input.anyKey && !_forceContinue)
        {
            yield return null;
        }
        // The flag is read and cleared before the hide starts, so a change during the hide sets it
        // again for the next pass.
        bool force = _forceContinue;
        _forceContinue = false;
        
        _tapSound.SendMessage("OnClick");
        _hideSound.SendMessage("OnClick");
        _circleAnimTablet.Play("Start");

        float time = Time.realtimeSinceStartup;
        float dif = 0f;

        panelToFade.gameObject.SetActive(true);

        Animator animator = panelToFade.GetComponentInChildren<Animator>();
        animator.Play(_hideStateName);

        // Waits six frames before reading the clip state, giving the animator time to enter the
        // hide state.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        AnimationInfo[] clipState = animator.GetCurrentAnimationClipState(0);
        float length = clipState[0].clip.length;

        while (length > 0)
        {
            yield return null;
            dif = Time.realtimeSinceStartup - time;
            time = Time.realtimeSinceStartup;
            length -= dif;
        }

        animator.Play(_startStateName);
        panelToFade.gameObject.SetActive(false);
        // On a forced continue, the show is replayed for the current mode without restoring
        // cameras, freeze, input or audio, and _panelShowing stays true.
        if (force)
        {
            switch (_activeMode)
            {
                case TwoInOneUtil.TwoInOneMode.Tablet:
                    StartCoroutine(FadeIn(_switchPanelTablet));
                    break;
                case TwoInOneUtil.TwoInOneMode.NonTablet:
                    StartCoroutine(FadeIn(_switchPanelNonTablet));
                    break;
            }
            yield break;
        }        

        foreach (Camera camera in _cameras)
        {
            camera.enabled = true;
        }

        // Unfreezes only if this handler froze the player.
        if (!_playerFreezeState)
        {
            PlayerInteractions.Instance.FreezePlayer(gameObject, false, -1f, false);
        }

        //------------------
        //FIX: Wait one frame for unfreeze to occure for updating correct pickup
        //     Input Polling
        //------------------
        this.DelayExec(0, delegate
        {
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsActionButtonUsable, true, this);
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsAttackButtonUsable, true, this);
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsSoundInfoModeUsable, true, this);
            Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, true, this);
        }, false);

        AudioSequencer.Instance.OnPauseChanged(false);

        if (Singleton<TouchInputManager>.Instance != null)
        {
            Singleton<TouchInputManager>.Instance.CancelTapMovement();
        }
        // Allows the next mode change to show the panel again.
        _panelShowing = false;
    }

    private void SetInput()
    {
        switch (_activeMode)
        {
            case TwoInOneUtil.TwoInOneMode.Tablet:
                SetInput(InputDevice.Mobile);
                break;
            case TwoInOneUtil.TwoInOneMode.NonTablet:
                // In non-tablet mode, the gamepad is chosen when any joystick name is reported;
                // otherwise the keyboard is chosen.
                if (Input.GetJoystickNames().Length > 0)
                {
                    SetInput(InputDevice.GamepadPC);
                }
                else
                {
                    SetInput(InputDevice.Keyboard);
                }
                break;
        }
    }

    private void SetInput(InputDevice inputDevice)
    {
        Debug.Log("2in1: Set Input to: " + inputDevice);
        // The choice is stored as an int under "InputDevice", and the device manager, when
        // present, is reset to apply it.
        PlayerPrefs.SetInt("InputDevice", (int)inputDevice);
        if (Singleton<InputDeviceManager>.Instance != null)
        {
            Singleton<InputDeviceManager>.Instance.ResetToNewInputDevice();
        }
    }
}
