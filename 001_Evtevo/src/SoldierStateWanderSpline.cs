/*
 * Makes the soldier follow a spline by chasing a helper object. Start creates that object under
 * the global container and gives it to the SplineMover on the same GameObject to move. Enter turns
 * target steering on, points it at the helper and turns separation off, and Exit undoes all three.
 */
using UnityEngine;

public class SoldierStateWanderSpline : SoldierStateBase 
{
	private GameObject _target;
    [SerializeField, InspectorComment("Enter: TargetReynolds on, Separation off \nExit: TargetReynolds off, Separation on  ", hideField: true)]
    private bool _commentVariable;

	protected override void Awake()
	{
		base.Awake();
		Manager.AddState(this);
	}

	public override void Start()
	{
		base.Start();

		// One helper object is made for each soldier instance.
		_target = new GameObject("SoldierSplineTarget");
		_target.transform.parent = InstantiateManager.GlobalContainer;
		
		GetComponent<MiveRix.SplineMover>().ObjectToMove = _target.transform;
	}

	protected override void Enter()
	{
		base.Enter();
		Manager.UseSteering<SteerForTargetReynolds>(true);
		Manager.GetSteeringInstance<SteerForTargetReynolds>().Target = _target.transform;
		Manager.UseSteering<SteerForSeparation>(false);
	}

	protected override void Exit()
	{
		base.Exit();
		Manager.UseSteering<SteerForTargetReynolds>(false);
		Manager.GetSteeringInstance<SteerForTargetReynolds>().Target = null;
		Manager.UseSteering<SteerForSeparation>(true);
	}

	private void OnDrawGizmosSelected()
	{
		if(_target != null)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(_target.transform.position, 0.2f);
		}
	}
}
