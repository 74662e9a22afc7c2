/*
 * Coordinates the marines under its object. It collects every MarineManager child, including
 * inactive ones, and registers itself with each. It relays attack, walkable-mask and arm commands
 * to them. It fires _onAllMarinesDead once, through either the MarineDied count or a periodic
 * child poll, with _allDead blocking a second firing.
 */
using System;
using Evtevo.StateSystem;
using UnityEngine;

public class MarineGroupManager : MonoBehaviour
{
    private MarineManager[] _marineManagers;
    [SerializeField]
    private bool _debug;

    [SerializeField]
    private GameObject _onAllMarinesDead;

    private int _deadMarines;
    private bool _allDead = false;

    // Use this for initialization
    void Start ()
    {
        // true includes inactive children, so marines disabled at start are still registered.
        _marineManagers = GetComponentsInChildren<MarineManager>(true);

        if (_marineManagers == null)
        {
            Debug.LogError("MarineManagers not found", gameObject);
        }

        _deadMarines = 0;

        foreach (var x in _marineManagers)
        {
            x.SetGroupManager(this);
        }

        // The first poll runs after a random 1 to 2 seconds. It then repeats at an interval drawn
        // once between 4 and 8 seconds.
        InvokeRepeating("CheckDeadMarines", UnityEngine.Random.Range(1f,2f), UnityEngine.Random.Range(4f,8f));
    }

    void CheckDeadMarines()
    {
        // Re-queries the children, so destroyed marines no longer count. An empty result means
        // none remain.
        var x = GetComponentsInChildren<MarineManager>(true);
        if (_debug)
        {
            Debug.Log(x.Length);
        }

        if (x.Length == 0 && !_allDead)
        {
            _allDead = true;
            TriggerUtility.Trigger(_onAllMarinesDead, this, null, null);
        }
    }

    /// <summary>
    /// OnEnable runs before Start on first activation, so the array is already filled when Start
    /// runs. It is refreshed on every later re-enable.
    /// </summary>
    void OnEnable()
    {
        _marineManagers = GetComponentsInChildren<MarineManager>(true);

        if (_marineManagers == null)
        {
            Debug.LogError("MarineManagers not found", gameObject);
        }
    }

    public void Attack()
    {
        foreach (var marine in this._marineManagers)
        {
            if (marine != null)
            {
                marine.TriggerExternalAttack();
            }
        }
    }

    public void WalkableMaskChanged(bool add, int bitLayer, GameObject caller)
    {
        foreach (var marine in this._marineManagers)
        {
            // Only marines currently active in the hierarchy receive the mask change. Inactive
            // ones keep their old mask.
            if (marine != null && marine.gameObject.activeInHierarchy && marine.gameObject.activeSelf)
            {
                marine.WalkableMaskChanged(add, bitLayer, caller);
            }
        }
    }

    public void Arm(bool newState)
    {
        foreach (var marine in this._marineManagers)
        {
            if (marine != null)
            {
                marine.Armed = newState;
            }
        }
    }

    public void MarineDied()
    {
        _deadMarines++;

        // With 5 registered marines, the fifth call fires the event. Later calls are ignored
        // because _allDead is set.
        if (_deadMarines >= _marineManagers.Length && !_allDead)
        {
            _allDead = true;
            TriggerUtility.Trigger(_onAllMarinesDead, this, null, null);
        }
    }

}
