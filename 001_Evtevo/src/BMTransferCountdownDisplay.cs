/*
 * Shows a beats-left countdown during a player state transfer. While enabled, it listens to
 * PlayerStateTransfer's static display and hide events. Each display call shows the animated
 * parent, replays its animation and writes the new number into the label. A hide call hides the
 * parent.
 */
using UnityEngine;
using Ngui;

public class BMTransferCountdownDisplay : MonoBehaviour
{

    [SerializeField]
    private Animation _beatsLeftAnimationParent;

    private UILabel _beatsLeftLabel;

    private bool _active;

    private void Awake()
    {
        if (_beatsLeftAnimationParent != null)
        {
            // Takes the first UILabel under the animation parent, inactive ones included; an empty
            // result throws an index exception.
            _beatsLeftLabel = _beatsLeftAnimationParent.GetComponentsInChildren<UILabel>(true)[0];
        }
    }

    private void OnEnable()
    {
        PlayerStateTransfer.DisplayCountdown += PlayerStateTransferOnDisplayCountdown;
        PlayerStateTransfer.HideCountdown += PlayerStateTransferOnHideCountdown;
    }

    /// <summary>
    /// Unsubscribing here keeps the static events from calling into a disabled or destroyed
    /// component.
    /// </summary>
    private void OnDisable()
    {
        PlayerStateTransfer.DisplayCountdown -= PlayerStateTransferOnDisplayCountdown;
        PlayerStateTransfer.HideCountdown -= PlayerStateTransferOnHideCountdown;
    }

    private void PlayerStateTransferOnHideCountdown()
    {
        _active = false;
        _beatsLeftAnimationParent.gameObject.SetActive(false);
    }

    private void PlayerStateTransferOnDisplayCountdown(int i)
    {
        // _active avoids calling SetActive(true) again on every number while the countdown is
        // already showing.
        if (!_active)
        {
            _active = true;
            _beatsLeftAnimationParent.gameObject.SetActive(true);
        }
        // Rewinding before Play restarts the animation for each number, even if the previous one
        // is still playing.
        _beatsLeftAnimationParent.Rewind();
        _beatsLeftAnimationParent.Play();

        _beatsLeftLabel.text = i.ToString();
    }
}
