/*
 * An attack target whose hits are judged against music timing. While enabled it registers with an
 * audio track. Each note callback opens a window of _receiveDuration seconds. A Trigger inside
 * that window counts as a successful hit, and one outside it counts as a missed-timing hit. When
 * the window runs out with no hit, MissedTiming is called. Subclasses supply the reactions through
 * the three virtual hooks, and an optional relay manager receives the same hit calls.
 */
using Evtevo.TriggerSystem;
using System.Collections;
using UnityEngine;

public class Attackable : Action, IAudioNoteOffsetObserver
{
	[SerializeField]
	private float _offset;

	[SerializeField]
	private float _receiveDuration;

	[SerializeField]
	private AudioTrack _track;

	[SerializeField]
	private AttackRelayManager _relayManager;

	[SerializeField]
	private bool _debug;

    [SerializeField]
    private bool _dontTriggerAnim;

    public bool DontTriggerAnim { get { return _dontTriggerAnim; } }

	/// <summary>
	/// True from a note callback until a hit or the ResetCombo timeout clears it.
	/// </summary>
	private bool _onNote;
    
	public virtual void Start()
	{
	}

    public void OnEnable()
    {
        // Registration uses the same offset as removal in OnDisable, so the pair must keep
        // matching values.
        if (_track != null)
        {
            _track.Register(this, _offset);
        }
    }
    
	public void OnDisable()
	{
	    if (_track != null)
	    {
	        _track.Remove(this, _offset);
	    }
	}
    
	public override void Trigger(EventData eventData, TriggerResponse Callback = null)
	{
		// fixed bug deactivating the collider objects of the punch objects, disable white punches to avoid them being attacked
		if (!enabled || !gameObject.activeSelf || !gameObject.activeInHierarchy)
		{
			return;
		}

	    // Stopping ResetCombo here means a hit inside the window never also produces MissedTiming.
	    if (_onNote)
        {
            if (_debug)
            {
                Debug.Log(Time.realtimeSinceStartup + " Trigger OnNote");
            }
            _onNote = false;
            StopCoroutine("ResetCombo");
			// eventData must be an AttackData, or this cast throws.
			SuccessfulHit(Callback, (AttackData)eventData);
			
			if(_relayManager)
			{
				_relayManager.SuccessfulHit(Callback, (AttackData)eventData);
			}
        }
        else
        {
            if (_debug)
            {
                Debug.Log(Time.realtimeSinceStartup + " Trigger NOT OnNote");
            }
			MissedTimingHit(Callback, (AttackData)eventData);
			StopCoroutine("ResetCombo");
			
			if(_relayManager)
			{
				_relayManager.MissedTimingHit(Callback, (AttackData)eventData);
			}
		}
	}
	
	
	protected void DebugHelper(AttackData attackData)
	{
		if (attackData is AttackDataComboDash)
		{
			Debug.LogError("Trigger, Combo Dash: " + ((AttackDataComboDash)attackData).TriggerMode + "State: " + PlayerPollingStation.Instance.CurrentState, gameObject);
		}
		else if (attackData is AttackDataCombo)
		{
			Debug.LogError("Trigger, Combo: State: " + PlayerPollingStation.Instance.CurrentState, gameObject);
		}
	}
    
	/// <summary>
	/// Closes the window _receiveDuration seconds after a note, e.g. 0.3 s. MissedTiming fires only
	/// if no Trigger stopped it first.
	/// </summary>
	private IEnumerator ResetCombo()
	{
		yield return new WaitForSeconds(_receiveDuration);
		if (_debug)
		{
			Debug.Log(Time.realtimeSinceStartup + " Reset", gameObject);
		}
		_onNote = false;
		MissedTiming();
	}

	protected virtual void SuccessfulHit(TriggerResponse Callback, AttackData attackData)
	{
	}

	protected virtual void MissedTimingHit(TriggerResponse Callback, AttackData attackData)
	{
	}

	protected virtual void MissedTiming()
	{
	}
	
	/// <summary>
	/// The coroutine is started by name so that Trigger can stop it by the same name.
	/// </summary>
	public void OnAudioNoteOffset(MidiNote note)
	{
		_onNote = true;
		StartCoroutine("ResetCombo");
	}
}
