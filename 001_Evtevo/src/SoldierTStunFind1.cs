/*
 * Fires after the stun state has been active longer than _stunTime, one second by default.
 */
using UnityEngine;

public class SoldierTStunFind1 : SoldierTransitionsBase 
{
	[SerializeField] private float _stunTime = 1f;
	private SoldierStateStun _stunState;

	public override void Start()
	{
		base.Start();
		_stunState = GetComponent<SoldierStateStun>();
	}

	public override bool IsTriggered()
	{	
		return _stunState.StateExecutionTime > _stunTime;
	}
}
