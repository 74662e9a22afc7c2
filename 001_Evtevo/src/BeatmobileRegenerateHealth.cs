/*
 * Regenerates player health with no upper threshold of its own. About 0.1 s after enabling, it
 * subscribes to hurt events and sets health to the maximum. Each hurt while alive restarts the
 * delay. After the delay, whole points are healed at _healthPerSecond for as long as Heal returns
 * true.
 */
using UnityEngine;

public class BeatmobileRegenerateHealth : MonoBehaviour
{
    [SerializeField]
    private float _regenerateDelayInSeconds = 3;

    [SerializeField]
    private float _healthPerSecond = 5;

    private float _waitUntilRegen;
    private bool _regen;
    private float _healthCounter;

    void OnEnable()
    {
        this.DelayExec(0.1f, () =>
                        {
                            PlayerInteractions.Instance.PlayerHurt -= OnPlayerHurt;
                            PlayerInteractions.Instance.PlayerHurt += OnPlayerHurt;

                            // Enabling also refills health to PlayerInteractions' maximum, inside
                            // the same delayed callback as the subscription.
                            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, PlayerInteractions.Instance.MaxHealthPoints, this);
                        }, false, false);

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
            float toAdd = 0;

            _healthCounter += _healthPerSecond * Time.deltaTime;

            // Only whole points heal; e.g. a counter of 1.3 heals 1 and keeps 0.3 for later
            // frames.
            while (_healthCounter >= 1)
            {
                toAdd++;
                _healthCounter--;
            }

            if (toAdd > 0)
            {
                // Regeneration stops as soon as Heal returns false.
                _regen = PlayerInteractions.Instance.Heal(toAdd, true);
            }
        }
    }

    private void OnPlayerHurt(float f)
    {
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            return;
        }

        // Unlike the Beatbuddy variant, every hurt while alive restarts the delay, whatever the
        // current health.
        _waitUntilRegen = _regenerateDelayInSeconds;
        _regen = false;
        _healthCounter = 0;
    }
}
