/*
 * Regenerates player health after a hurt, but only up to _regenerateToHealth. A hurt while alive
 * and below that threshold starts a delay. After the delay, health is added in whole points at
 * _healthPerSecond until the threshold is reached. Health and death state come from the player
 * polling station, and healing goes through PlayerInteractions.Heal.
 */
using UnityEngine;

public class BeatbuddyRegenerateHealth : MonoBehaviour
{
    [SerializeField]
    private float _regenerateDelayInSeconds = 3;

    [SerializeField]
    private float _healthPerSecond = 5;

    [SerializeField]
    private float _regenerateToHealth = 50;

    private float _waitUntilRegen;
    private bool _regen;
    private float _healthCounter;

    void OnEnable()
    {
        // Removing before adding keeps repeated enables from subscribing the handler twice.
        this.DelayExec(0.1f, () =>
                        {
                            PlayerInteractions.Instance.PlayerHurt -= OnPlayerHurt;
                            PlayerInteractions.Instance.PlayerHurt += OnPlayerHurt;
                        }, false, false);

        // The short initial delay lets one regeneration pass start soon after enabling, without
        // needing a hurt.
        _waitUntilRegen = 0.1f;
        _regen = false;
        _healthCounter = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            return;
        }

        if (_waitUntilRegen > 0)
        {
            _waitUntilRegen -= Time.deltaTime;

            if (_waitUntilRegen <= 0)
            {
                _regen = true;
            }
        }
        else if (_regen)
        {
            float health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);

            if (health >= _regenerateToHealth)
            {
                _regen = false;
            }
            else
            {
                float toAdd = 0;

                // Fractions accumulate across frames; at 5 per second and 60 fps about 0.083 is
                // added per frame, so one point heals roughly every 12 frames.
                _healthCounter += _healthPerSecond * Time.deltaTime;

                while (_healthCounter >= 1)
                {
                    toAdd++;
                    _healthCounter--;
                }

                if (toAdd > 0)
                {
                    // Clamps the heal so health stops exactly at the threshold; e.g. health 49.5
                    // with toAdd 1 and threshold 50 heals 0.5.
                    if (toAdd + health > _regenerateToHealth)
                    {
                        toAdd = _regenerateToHealth - health;
                    }

                    PlayerInteractions.Instance.Heal(toAdd, true);

                    float currentHealth = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);

                    // Regeneration continues only while the reread health is still below the
                    // threshold.
                    _regen = currentHealth < _regenerateToHealth;
                }
            }
        }
    }

    private void OnPlayerHurt(float f)
    {
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            return;
        }

        float currentHealth = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);

        // A hurt that leaves health at or above the threshold does not restart the delay.
        if (currentHealth >= _regenerateToHealth)
        {
            return;
        }

        _waitUntilRegen = _regenerateDelayInSeconds;
        _regen = false;
        _healthCounter = 0;
    }
}
