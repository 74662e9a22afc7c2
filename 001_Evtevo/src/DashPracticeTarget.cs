/*
 * Trigger-system action for one dash target: a trigger counts as a hit, which fires _onDestroy and
 * reports to the registered manager, once until the target is reset. Reset moves a hit target back
 * to its start position over the given time; on a target that was not hit it only blocks hits for
 * that time.
 */
using Evtevo.TriggerSystem;
using UnityEngine;
using System.Collections;

public class DashPracticeTarget : Action
{
    [SerializeField] private GameObject _crossHair;
    [SerializeField] private Transform _target;
    
    [SerializeField] private GameObject _onDestroy;
    [SerializeField] private GameObject _onPreRespawn;
    
    private DashPracticeManager _manager;
    
    private bool _hit;
    
    [SerializeField] private float _zRespawnMovement = 5;
    private bool _resetRunning;
    
    private Vector3 _startPos;
    
    public void Start()
    {
        _startPos = _target.localPosition;
    }
    
    public override void Trigger()
    {
        Hit();
    }
    
    private void Hit()
    {
        // Hits are ignored while already hit or while a reset blocks them; _hit is set in both
        // cases.
        if (!_hit && !_resetHitOverride)
        {
            TriggerUtility.Trigger(_onDestroy, this);
            if (_manager != null)
            {
                _manager.OnHit(this);
            }
        }
        _hit = true;
    }
    
    public void Reset(float time)
    {
        StartCoroutine(DoReset(time));
    }
    
    private bool _resetHitOverride;
    
    /// <summary>
    /// Example with time 0.5 and _zRespawnMovement 5: normTime falls from 1 to 0, so the target
    /// slides from 5 units behind its start z to the start, and halfway SmoothStep gives 2.5. On
    /// the last frame normTime is negative and SmoothStep clamps it, so the target ends exactly at
    /// _startPos.
    /// </summary>
    private IEnumerator DoReset(float time)
    {
        float totalTime = time;
        if (_hit && !_resetRunning)
        {
            _resetRunning = true;
            TriggerUtility.Trigger(_onPreRespawn, this);
            
            while (time > 0)
            {
                time -= Time.deltaTime;
                float normTime = time / totalTime;
                _target.localPosition = new Vector3(_startPos.x, _startPos.y, _startPos.z - Mathf.SmoothStep(0, _zRespawnMovement, normTime));
                yield return null;
            }
        }
        else
        {
            // Blocks hits for the duration, so a target that was not hit cannot be counted during
            // the reset.
            _resetHitOverride = true;
            while (time > 0)
            {
                time -= Time.deltaTime;
                yield return null;
            }
        }
        
        _resetHitOverride = false;
        
        _resetRunning = false;
        // Clearing _hit at the end makes the target hittable again.
        _hit = false;
    }
    
    public void RegisterManager(DashPracticeManager dashPracticeManager)
    {
        _manager = dashPracticeManager;
    }
}
