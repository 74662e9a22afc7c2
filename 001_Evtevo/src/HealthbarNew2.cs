/*
 * Fills both sprites to health divided by max health every frame, forcing health to 0 when the
 * player is dead. When health drops, it plays tweens on the highlight sprite.
 */
using UnityEngine;

public class HealthbarNew2 : MonoBehaviour
{
    [SerializeField]
    private UIFilledSprite _healthBar;

    [SerializeField]
    private UIFilledSprite _healthBarHighlight;

    /// <summary>
    /// Read once in Start, so later changes to max health are not reflected.
    /// </summary>
    private float _maxHealth;

    private float _lastHealth;

    private void Start()
    {
        _maxHealth = PlayerInteractions.Instance.MaxHealthPoints;
    }

    private void Update()
    {
        float health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);
        var isDead = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this);

        if (isDead)
        {
            health = 0;
        }

        // This is true when health falls, not rises.
        bool tookDamage = health < _lastHealth;

        _lastHealth = health;

        float ratio = health / _maxHealth;
        _healthBar.fillAmount = ratio;
        _healthBarHighlight.fillAmount = ratio;

        if (tookDamage)
        {
            // Tween 0 plays first only when the highlight is fully transparent; tween 1 plays on
            // every drop.
            if (System.Math.Abs(_healthBarHighlight.alpha) < float.Epsilon)
            {
                TweenTool.Play(_healthBarHighlight.gameObject, 0, true, true);
            }
            TweenTool.Play(_healthBarHighlight.gameObject, 1, true, true);
        }
    }
}
