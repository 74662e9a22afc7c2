/*
 * Counts hits from normal and dash attacks as steps of a sequence. The Nth counted hit triggers
 * the Nth entry of _triggerOnHit, and a hit past the last entry triggers _onAccomplished. Every
 * counted hit restarts a Reset coroutine. If no hit follows within _resetIfMissedTime, the
 * sequence goes back to the first entry. _onReset fires only when the sequence is unfinished and
 * the last step's entry was null or inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackRelayManager : MonoBehaviour
{
    [SerializeField]
    private float _resetIfMissedTime = 0;

    [SerializeField]
    private GameObject[] _triggerOnHit;

    [SerializeField]
    private GameObject _onReset;

    [SerializeField]
    private GameObject _onAccomplished;

    private int _currentHit = 0;

    private bool _finished;
    private bool _triggerResetObject;

	// Use this for initialization
	void Start ()
	{
	    // Starts at -1 so the first counted hit, after its increment, uses index 0.
	    _currentHit = -1;
        _finished = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Runs after _resetIfMissedTime without a new hit; CountHit stops and restarts it on every
    /// hit, so only the latest timer completes.
    /// </summary>
    IEnumerator Reset()
    {
        yield return new WaitForSeconds(_resetIfMissedTime);
        _currentHit = -1;

        if (_onReset && !_finished && _triggerResetObject)
        {
            TriggerUtility.Trigger(_onReset, this);
        }
    }

    public void SuccessfulHit(TriggerResponse Callback, AttackData attackData)
    {
        // A missed timing counts exactly like a successful hit; attack data of any other type is
        // ignored.
        if (attackData is AttackDataBatmanDash)
        {
            CountHit();
        }
        else if (attackData is AttackDataNormal)
        {
            CountHit();
        }
    }

    public void MissedTimingHit(TriggerResponse Callback, AttackData attackData)
    {
        if (attackData is AttackDataBatmanDash)
        {
            CountHit();
        }
        else if (attackData is AttackDataNormal)
        {
            CountHit();
        }
    }

    private void CountHit()
    {
        _currentHit++;

        // Stopping by name works here only because the coroutine is also started by its string
        // name.
        StopCoroutine("Reset");
        StartCoroutine("Reset");

        // Example with 3 entries: hits 1 to 3 use indexes 0 to 2, and the 4th hit reaches index 3
        // and, if _onAccomplished is set, finishes the sequence.
        if (_currentHit < _triggerOnHit.Length)
        {
            var go = _triggerOnHit[_currentHit];

            if (go != null && go.activeSelf && go.activeInHierarchy)
            {
                TriggerUtility.Trigger(go, this);
                // Records whether this step's object was skipped, which decides whether a later
                // timeout fires _onReset.
                _triggerResetObject = false;
            }
            else
            {
                _triggerResetObject = true;
            }
        }
        else if (_onAccomplished)
        {
            _finished = true;
            TriggerUtility.Trigger(_onAccomplished, this);
        }
    }
}
