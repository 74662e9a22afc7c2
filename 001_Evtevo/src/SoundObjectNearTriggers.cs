/*
 * Forwards SoundObjectMarker's near-start and near-end events to two trigger objects. It stays
 * subscribed while its GameObject is inactive, remembers the latest event received in that time,
 * and fires it when re-enabled.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SoundObjectNearTriggers : MonoBehaviour
{
    [SerializeField]
    private GameObject _onNearStart;

    [SerializeField]
    private GameObject _onNearEnd;

    private bool _triggerEnd;
    private bool _triggerStart;

    private void OnEnable()
    {
        // Removing before adding keeps a single subscription, since OnEnable can run many times
        // and only OnDestroy unsubscribes.
        SoundObjectMarker.NearObjectStart -= SoundObjectMarkerOnNearObjectStart;
        SoundObjectMarker.NearObjectEnd -= SoundObjectMarkerOnNearObjectEnd;
        SoundObjectMarker.NearObjectStart += SoundObjectMarkerOnNearObjectStart;
        SoundObjectMarker.NearObjectEnd += SoundObjectMarkerOnNearObjectEnd;

        if (_triggerStart)
        {
            TriggerStart();
        }

        if (_triggerEnd)
        {
            TriggerEnd();
        }

        // Flags are cleared after the replay so a remembered event fires only once.
        _triggerStart = false;
        _triggerEnd = false;
    }

    private void OnDestroy()
    {
        SoundObjectMarker.NearObjectStart -= SoundObjectMarkerOnNearObjectStart;
        SoundObjectMarker.NearObjectEnd -= SoundObjectMarkerOnNearObjectEnd;
    }

    private void SoundObjectMarkerOnNearObjectEnd()
    {
        // The later of two missed events wins: an end clears a pending start, and a start clears a
        // pending end.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
        {
            _triggerStart = false;
            _triggerEnd = true;
        }
        else
        {
            TriggerEnd();
        }
    }

    private void TriggerEnd()
    {
        TriggerUtility.Trigger(_onNearEnd, this);
    }

    private void SoundObjectMarkerOnNearObjectStart()
    {
        if (gameObject == null)
        {
            return;
        }

        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
        {
            _triggerStart = true;
            _triggerEnd = false;
        }
        else
        {
            TriggerStart();
        }
    }

    private void TriggerStart()
    {
        TriggerUtility.Trigger(_onNearStart, this);
    }
}
