/*
 * Opens the pause panel when the game pauses. With a PauseManager present, Start points the
 * options back button at the panel, subscribes to PauseChanged and opens the panel once; OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class PauseMenuManager : MonoBehaviour
{
    [SerializeField]
    private UIForwardEvents _optionsBackButton;

    [SerializeField]
    private GameObject _panelOnPause;

    [SerializeField]
    private UIButton _quitButton;

    private bool _pauseActivated = false;

    void Start()
    {
        if (Singleton<PauseManager>.Instance != null)
        {

            _optionsBackButton.target = _panelOnPause;
            Singleton<PauseManager>.Instance.PauseChanged += InstanceOnPauseChanged;

            _panelOnPause.SendMessage("OnClick");
        }
    }

    private void QuitButtonOnEnabled(GameObject go)
    {
        // Through DelayExec with a delay of 0, disables and hides the quit button.
        this.DelayExec(0, () =>
        {
            _quitButton.isEnabled = false;
            _quitButton.gameObject.SetActive(false);
        }, false);
    }

    void OnDestroy()
    {
        if (Singleton<PauseManager>.Instance != null)
        {
            Singleton<PauseManager>.Instance.PauseChanged -= InstanceOnPauseChanged;
        }
    }

    private void InstanceOnPauseChanged(bool b)
    {
        // Only pausing opens the panel; unpausing does nothing here.
        if (b)
        {
            _panelOnPause.SendMessage("OnClick");
        }
    }
}
