/*
 * Enter turns wander steering on, turns separation off and applies the manager's standard vehicle
 * values; Exit reverses the two steering switches but leaves the vehicle values as they are.
 */
using UnityEngine;

public class SoldierStateWanderFree : SoldierStateBase 
{
    [SerializeField, InspectorComment("Enter: WanderReynolds on, Separation off\nExit  : WanderReynolds off, Separation on  ", hideField: true)]
    private bool _commentVariable;

	protected override void Awake()
	{
		base.Awake();
		Manager.AddState(this);
	}

	protected override void Enter()
	{
		base.Enter();
		Manager.UseSteering<SteerForWanderReynolds>(true);
		Manager.UseSteering<SteerForSeparation>(false);
		Manager.UseStandardVehicleValues();
	}

	protected override void Exit()
	{
		base.Exit();
		Manager.UseSteering<SteerForWanderReynolds>(false);
		Manager.UseSteering<SteerForSeparation>(true);
	}
}
