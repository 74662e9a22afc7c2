/*
 * After a trigger, waits _stopCircleAfter seconds. If the player is then a bullet, it deactivates
 * the object and reactivates it one frame after that state ends. _active blocks new triggers until
 * the cycle finishes and is cleared on enable. If the player is not a bullet when the delay ends,
 * _active stays set until the next enable.
 */
using Evtevo.TriggerSystem;
using UnityEngine;
using System.Collections;

public class StopPushCircle : Action
{
    [SerializeField]
    private GameObject _objectToDeactivate;
    [SerializeField]
    private float _stopCircleAfter;
    private bool _active;

    private void OnEnable()
    {
        _active = false;
    }

    public override void Trigger()
    {
        if (!_active)
        {
            _active = true;
            this.DelayExec(_stopCircleAfter, () =>
            {
                if (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsBullet, this))
                {
                    _objectToDeactivate.SetActive(false);
                    StartCoroutine(EnableAgain());
                }
            });
        }
    }

    IEnumerator EnableAgain()
    {
        while (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsBullet, this))
        {
            yield return null;
        }
        // One extra frame passes after the bullet state ends before the object comes back.
        yield return null;
        _objectToDeactivate.SetActive(true);
        _active = false;
    }
}
