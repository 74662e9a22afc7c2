/*
 * While enabled, relays SoundSource's static WasPickedUp and WasInserted events to the _onPickup
 * and _onInsert triggers; subscriptions follow OnEnable and OnDisable, so a disabled instance
 * misses events.
 */
using UnityEngine;

public class SoundSourceStatusEvents : MonoBehaviour
{
    [SerializeField]
    private GameObject _onPickup;

    [SerializeField]
    private GameObject _onInsert;

    private void OnEnable()
    {
        SoundSource.WasPickedUp += SoundSourceOnWasPickedUp;
        SoundSource.WasInserted += SoundSourceOnWasInserted;
    }

    private void OnDisable()
    {
        SoundSource.WasPickedUp -= SoundSourceOnWasPickedUp;
        SoundSource.WasInserted -= SoundSourceOnWasInserted;
    }

    private void SoundSourceOnWasInserted()
    {
        TriggerUtility.Trigger(_onInsert, this);
    }

    private void SoundSourceOnWasPickedUp()
    {
        TriggerUtility.Trigger(_onPickup, this);
    }
}
