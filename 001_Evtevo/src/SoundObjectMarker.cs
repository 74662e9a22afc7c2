/*
 * Tracks in a static list which markers currently hold the player and turns that into two static
 * events: NearObjectStart when the living player enters the first marker, and NearObjectEnd when
 * the last listed marker is left, on respawn, when a marker is disabled, or when the player
 * switches to the Beatmobile state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundObjectMarker : MonoBehaviour
{
    private static List<SoundObjectMarker> _activeInstances = new List<SoundObjectMarker>();

    private Collider _playerCollider;

    public static event Action NearObjectStart;
    public static event Action NearObjectEnd;

    private void OnEnable()
    {
        DieHelper.Respawn += DieHelperOnRespawn;
        PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
    }

    private void OnDisable()
    {
        Exit();
        DieHelper.Respawn -= DieHelperOnRespawn;
        PlayerInteractions.Instance.PlayerSwitched -= InstanceOnPlayerSwitched;
    }

    private void InstanceOnPlayerSwitched()
    {
        // Every enabled marker is subscribed, so a switch to Beatmobile raises NearObjectEnd once
        // per enabled marker, and the list is left unchanged.
        if (PlayerInteractions.Instance.State == PlayerState.Beatmobile)
        {
            OnNearObjectEnd();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == PlayerInteractions.Instance.Player && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            _playerCollider = other;
            Enter();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other == _playerCollider)
        {
            Exit();
        }
    }

    private static void OnNearObjectStart()
    {
        var handler = NearObjectStart;
        if (handler != null) handler();
    }

    private static void OnNearObjectEnd()
    {
        var handler = NearObjectEnd;
        if (handler != null) handler();
    }

    private void DieHelperOnRespawn()
    {
        Exit();
    }

    private void Exit()
    {
        var count = _activeInstances.Count;
        _activeInstances.Remove(this);
        // End is raised only when this call emptied the list: with two markers listed, leaving one
        // keeps the count at 1 and stays silent, and leaving a marker that was never added removes
        // nothing.
        if (count == 1 && _activeInstances.Count == 0)
        {
            OnNearObjectEnd();
        }
    }

    private void Enter()
    {
        // Start fires only for the first marker entered and only while the player is Beatbuddy;
        // re-entering an already listed marker is not counted twice.
        if (_activeInstances.Count == 0 && PlayerInteractions.Instance.State == PlayerState.Beatbuddy)
        {
            OnNearObjectStart();
        }

        if (!_activeInstances.Contains(this))
        {
            _activeInstances.Add(this);
        }
    }
}
