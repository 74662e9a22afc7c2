/*
 * Shows health as a dot scaled between a minimum and a maximum size, and lights a glow at full
 * health. Tween 1 on this object plays whenever health drops from the last frame. Tween 0 and the
 * full-health trigger fire when the glow turns on.
 */
using UnityEngine;

public class HealthbarBeatmobile : MonoBehaviour
{
    [SerializeField]
    private UIWidget _dot;

    [SerializeField]
    private GameObject _glow;

    [SerializeField]
    private GameObject _onFullHealth;

    private Vector3 _maxScale = new Vector3(84.0f, 84.0f, 0.0f);
    private Vector3 _minScale = new Vector3(7.0f, 7.0f, 0.0f);

    /// <summary>
    /// Starts at 0, so the first frame never counts as a drop.
    /// </summary>
    private float _lastHealth;

    private void Update()
    {
        var health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);

        if (health < _lastHealth)
        {
            TweenTool.Play(this.gameObject, 1, true, true);
        }

        _lastHealth = health;

        // Vector3.Lerp clamps the ratio to [0, 1], so any health above max keeps the largest size.
        // At half health the dot scales to 7 + 0.5 × 77 = 45.5.
        float ratio = health / PlayerInteractions.Instance.MaxHealthPoints;

        bool wasActive = _glow.activeSelf;

        if (ratio >= 1.0f)
        {
            _glow.SetActive(true);
            if (!wasActive)
            {
                TweenTool.Play(this.gameObject, 0, true, true);
                TriggerUtility.Trigger(_onFullHealth, this);
            }
        }
        else if (wasActive)
        {
            _glow.SetActive(false);
        }

        _dot.transform.localScale = Vector3.Lerp(_minScale, _maxScale, ratio);
    }
}
