/*
 * Turns the chosen progress setting on when any collider enters this trigger and off when any
 * collider leaves, with no check on which collider it is.
 */
using UnityEngine;

public class TempEnableAbilityInside : MonoBehaviour
{
    [SerializeField]
    private GlobalProgressManager.Settings _setting;

    void OnTriggerEnter(Collider other)
    {
        GlobalProgressManager.Instance.SetSetting(_setting, true);
    }

    void OnTriggerExit(Collider other)
    {
        GlobalProgressManager.Instance.SetSetting(_setting, false);
    }
}
