/*
 * An attack target that dies after _comboHitsToDestroy successful hits in a row. A missed timing
 * resets the run, and each good hit fires the matching _onComboHit entry when one is present.
 */
using UnityEngine;

public class SoundStationParasite : Attackable 
{
	[SerializeField] private int _comboHitsToDestroy;
	[SerializeField] private GameObject _onBadHit;
	[SerializeField] private GameObject[] _onComboHit;
	[SerializeField] private GameObject _onDestroy;
	[SerializeField] private GameObject _onTouch;
	
	private int _currentComboHits;
	private bool _dead;
	
	private void OnTriggerEnter(Collider other)
	{
		// The touch response fires only while alive and only for the player's Beatbuddy object.
		if(!_dead && other.gameObject == PlayerInteractions.Instance.Beatbuddy)
			TriggerUtility.Trigger(_onTouch, this);
	}
	
	protected override void SuccessfulHit(TriggerResponse Callback, AttackData attackData)
	{
		if(!_dead)
		{
			// Trigger _onComboHit[_currentComboHits] if it is in bounds and set
			if(_currentComboHits < _onComboHit.Length && _onComboHit[_currentComboHits])
				TriggerUtility.Trigger(_onComboHit[_currentComboHits], this);
			
			// Reports the count before this hit, so with 3 hits to destroy the callbacks carry 0,
			// 1 and 2, and the third hit kills.
			Callback(new AttackCallbackDataCombo(true, _currentComboHits, _comboHitsToDestroy, gameObject));
			
			if(++_currentComboHits == _comboHitsToDestroy)
			{
				_dead = true;
				TriggerUtility.Trigger(_onDestroy, this);
			}
		}
	}
	
	protected override void MissedTimingHit(TriggerResponse Callback, AttackData attackData)
	{
		if(!_dead)
		{
			_currentComboHits = 0;
			TriggerUtility.Trigger(_onBadHit, this);
		}
		
		// Sent even after death, with the count unchanged.
		Callback(new AttackCallbackDataCombo(true, _currentComboHits, _comboHitsToDestroy, gameObject));
	}
	
	protected override void MissedTiming()
	{
		_currentComboHits = 0;
	}
}
