/*
 * Fires after the hurt state has been active longer than _hurtTime, one second by default.
 */
using UnityEngine;

public class SoldierTHurtFind1 : SoldierTransitionsBase 
{
	[SerializeField] private float _hurtTime = 1f;
	private SoldierStateHurt _hurtState;

	public override void Start()
	{
		base.Start();
		_hurtState = GetComponent<SoldierStateHurt>();
	}

	public override bool IsTriggered()
	{	
		return _hurtState.StateExecutionTime > _hurtTime;
	}
}
