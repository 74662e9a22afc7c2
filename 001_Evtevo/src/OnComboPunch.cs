using UnityEngine;

/// <summary>
/// Punch target that takes combos: every combo punch on a note counts one hit (reported as the
/// count so far), ComboHitsToDestroy hits fire _onDestroy, and a punch off the note or a note that
/// passes unhit starts the count again. A combo dash is judged when it starts (the trigger mode it
/// answers is kept by the attacker) and counted when it lands. Other attacks go to OnPunch.
/// </summary>
public class OnComboPunch : OnPunch
{
	[SerializeField]
	private int _comboHitsToDestroy = 3;

	[SerializeField]
	private GameObject _onDestroy;

	private int _currentComboHit;

	protected override void SuccessfulHit(TriggerResponse Callback, AttackData attackData)
	{
		if (!ComboHit(Callback, attackData, true))
			base.SuccessfulHit(Callback, attackData);
	}

	protected override void MissedTimingHit(TriggerResponse Callback, AttackData attackData)
	{
		if (!ComboHit(Callback, attackData, false))
			base.MissedTimingHit(Callback, attackData);
	}

	protected override void MissedTiming()
	{
		_currentComboHit = 0;
	}

	/// <summary>
	/// Handles combo punches and combo dashes; false for any other attack.
	/// </summary>
	private bool ComboHit(TriggerResponse Callback, AttackData attackData, bool onNote)
	{
		if (Callback == null)
			Callback = delegate { };

		if (attackData is AttackDataCombo)
		{
			Count(onNote);
			Callback(new AttackCallbackDataCombo(onNote, _currentComboHit, _comboHitsToDestroy, gameObject));
			DestroyOnFinalHit();
			return true;
		}

		var dash = attackData as AttackDataComboDash;
		if (dash == null)
			return false;

		if (dash.TriggerMode == AttackDataTriggerMode.None)
		{
			// The dash starts: only judged, nothing is counted or triggered yet.
			var mode = onNote ? AttackDataTriggerMode.Successful : AttackDataTriggerMode.Missed;
			Callback(new AttackCallbackDataComboDash(onNote, _currentComboHit, _comboHitsToDestroy, mode, gameObject));
			return true;
		}

		bool successful = dash.TriggerMode == AttackDataTriggerMode.Successful;
		Count(successful);
		Callback(new AttackCallbackDataComboDash(successful, _currentComboHit, _comboHitsToDestroy, dash.TriggerMode, gameObject));
		DestroyOnFinalHit();
		return true;
	}

	private void Count(bool successful)
	{
		_currentComboHit = successful ? _currentComboHit + 1 : 0;
		TriggerUtility.Trigger(OnHit, this);
		TriggerUtility.Trigger(successful ? _onGoodHit : _onBadHit, this);
	}

	private void DestroyOnFinalHit()
	{
		if (_currentComboHit < _comboHitsToDestroy)
			return;

		_currentComboHit = 0;
		TriggerUtility.Trigger(_onDestroy, this);
	}
}
