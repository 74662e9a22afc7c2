/*
 * Counts dash hits across a set of targets and fires one trigger per hit in order, then a
 * completion trigger once all hit triggers are used up. Each hit restarts a timer; if no further
 * hit comes within _resetIfMissedTime, DoReset rewinds the count and tells every target to reset.
 * Start registers this manager with the targets, which then report their hits through OnHit.
 */
using UnityEngine;
using System.Collections;

public class DashPracticeManager : MonoBehaviour
{
    [SerializeField] private GameObject[] _triggerOnHit;
    [SerializeField] private GameObject _onReset;
    [SerializeField] private GameObject _onAccomplished;
    
    [SerializeField] private DashPracticeTarget[] _targets;
    
    [SerializeField] private float _resetIfMissedTime = 1.5f;
    [SerializeField] private float _resetDuration = 0.5f;
    
    private int _currentHit;
    private bool _finished;
    
    private bool _triggerResetObject;
    
    private bool _resetRunning;
    
    private void Start()
    {
        // Starts at -1 so the first hit counts as index 0.
        _currentHit = -1;
        _finished = false;
        
        foreach (DashPracticeTarget target in _targets)
        {
            target.RegisterManager(this);
        }
    }
    
    private IEnumerator Reset()
    {
        yield return new WaitForSeconds(_resetIfMissedTime);
        
        DoReset();
    }
    
    private void DoReset()
    {
        // Blocks new reset timers for _resetDuration while the targets move back.
        StartCoroutine(ResetRunning());
        
        _currentHit = -1;
        
        Debug.Log("Reset! " + _triggerResetObject);
        // _onReset fires only when the run is not finished and the last hit had no active trigger
        // to fire.
        if (!_finished && _triggerResetObject)
        {
            TriggerUtility.Trigger(_onReset, this);
        }
        
        foreach (DashPracticeTarget target in _targets)
        {
            target.Reset(_resetDuration);
        }
    }
    
    private IEnumerator ResetRunning()
    {
        _resetRunning = true;
        yield return new WaitForSeconds(_resetDuration);
        _resetRunning = false; 
    }
    
    public void OnHit(DashPracticeTarget source)
    {
        CountHit();
    }
    
    private void CountHit()
    {
        _currentHit++;
        
        // Started and stopped by name, so StopCoroutine can cancel the waiting timer; each hit
        // pushes the reset back by the full wait.
        StopCoroutine("Reset");
        if (!_resetRunning)
        {
            StartCoroutine("Reset");
        }
        
        // Example with three hit triggers: hits one to three fire triggers 0 to 2, and the fourth
        // hit completes the run. A missing or inactive trigger is skipped and makes the next reset
        // fire _onReset.
        if (_currentHit < _triggerOnHit.Length)
        {
            GameObject trigger = _triggerOnHit[_currentHit];
            if (trigger != null && trigger.activeSelf && trigger.activeInHierarchy)
            {
                TriggerUtility.Trigger(trigger, this);
                _triggerResetObject = false;
            }
            else
            {
                _triggerResetObject = true;
            }
        }
        else if (_onAccomplished)
        {
            _triggerResetObject = false;
            // Nothing in this class clears _finished, so later resets no longer fire _onReset.
            _finished = true;
            TriggerUtility.Trigger(_onAccomplished, this);
        }
    }
}
