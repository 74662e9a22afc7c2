/*
 * Shows the beatpoint count on a panel that fades in, stays visible and fades out again. Update
 * advances a four-state cycle: Idle, FadeIN, Visible, FadeOUT and back to Idle. Each state has its
 * own timer, and ChangeState resets the timers on every switch. A beatpoint change updates the
 * label and restarts the cycle. If the panel is already visible, the change extends the visible
 * time and replays the tween instead.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using U = global::Ngui.UILabel;
using BpMan = global::Managers.BeatpointManager;

public class BeatpointGUI : MonoBehaviour
{
    [SerializeField]
    private float _fadeInTime = 1.0f;

    [SerializeField]
    private float _fadeOutTime = 1.0f;

    [SerializeField]
    private float _visibleTime = 1.0f;

    private float _fadeInTimeTemp;

    private float _fadeOutTimeTemp;

    private U _label;

    private UIPanel _panel;

    private BeatpointGUIState _state;

    private float _visibleTimeTemp;

    private void Start()
    {
        _panel = GetComponent<UIPanel>();
        _label = GetComponentInChildren<U>();
        ChangeState(BeatpointGUIState.Idle);
        Singleton<BpMan>.Instance.BeatpointChanged += OnBeatpointChanged;
    }

    private void Update()
    {
        if (_state == BeatpointGUIState.FadeIN)
        {
            // Alpha rises linearly, e.g. with _fadeInTime 1 it is 0.25 after 0.25 s, and reaches
            // exactly 1 before switching to Visible.
            if ((_fadeInTimeTemp += Time.deltaTime) >= _fadeInTime)
            {
                _panel.alpha = 1;
                ChangeState(BeatpointGUIState.Visible);
            }
            else
            {
                _panel.alpha = _fadeInTimeTemp / _fadeInTime;
            }
        }
        else if (_state == BeatpointGUIState.Visible)
        {
            if ((_visibleTimeTemp += Time.deltaTime) >= _visibleTime)
            {
                ChangeState(BeatpointGUIState.FadeOUT);
            }
        }
        else if (_state == BeatpointGUIState.FadeOUT)
        {
            if ((_fadeOutTimeTemp += Time.deltaTime) >= _fadeOutTime)
            {
                _panel.alpha = 0;
                ChangeState(BeatpointGUIState.Idle);
            }
            else
            {
                // Alpha falls linearly from 1 to 0 over _fadeOutTime and is snapped to 0 at the
                // end.
                float fadeOutProgress = _fadeOutTimeTemp / _fadeOutTime;
                _panel.alpha = 1 - fadeOutProgress;
            }
        }
    }

    /// <summary>
    /// The reset flag is ignored here; every change restarts or extends the display.
    /// </summary>
    private void OnBeatpointChanged(int newBeatpoints, bool reset)
    {
        _label.text = newBeatpoints.ToString();
        if (_state == BeatpointGUIState.Idle)
        {
            ChangeState(BeatpointGUIState.FadeIN);
        }
        else if (_state == BeatpointGUIState.Visible)
        {
            // Restarts the visible timer so the count stays up for a full _visibleTime after the
            // latest change.
            ResetTime();
            TweenTool.Play(gameObject);
        }
        else if (_state == BeatpointGUIState.FadeOUT)
        {
            ChangeState(BeatpointGUIState.FadeIN);
        }
    }

    private void ChangeState(BeatpointGUIState newState)
    {
        ResetTime();
        // Seeds the fade-in timer from the current alpha, so a fade-in that starts mid fade-out
        // continues from the level already shown. For example, alpha 0.4 with _fadeInTime 1 starts
        // at 0.4 s.
        if (_panel.alpha != 0 || _panel.alpha != 1)
        {
            _fadeInTimeTemp = _panel.alpha * _fadeInTime;
        }

        switch (newState)
        {
            case BeatpointGUIState.Idle:
                break;
            case BeatpointGUIState.FadeIN:
                break;
            case BeatpointGUIState.Visible:
                TweenTool.Play(gameObject);
                break;
            case BeatpointGUIState.FadeOUT:
                break;
        }

        _state = newState;
    }

    private void ResetTime()
    {
        _fadeInTimeTemp = 0;
        _visibleTimeTemp = 0;
        _fadeOutTimeTemp = 0;
    }
}
