/*
 * Steers the soldier back to the manager's return position along a navmesh path. Enter turns
 * target steering on, raises the flow-field weight and aims at the next path corner; Execute
 * repeats the path query on a timer; Exit writes back the weight captured in Start, clears the
 * path and turns target steering off.
 */
using UnityEngine;

public class SoldierStateReturn : SoldierStateBase 
{
	[SerializeField] private float _timeRecalculatePath = 0.15f;
	[SerializeField] private float _steerForFloatFieldWeightAdjusted = 5f;
	[SerializeField] bool _showDebug = false;
    [SerializeField, InspectorComment("Enter: TargetReynolds on \n    Set Weigting of Flow Field higher" +
        "Exeute: Recalculate Path. SetTargetVector TargetReynolds \nExit: target Reynolds off", hideField: true)]
    bool _commentVariable;
	
	private float timeTemp;
	private float _steerForFlowFieldNormal;


	protected override void Awake()
	{
		base.Awake();
		Manager.AddState(this);
	}
	
	public override void Start()
	{
		base.Start();
		_steerForFlowFieldNormal = Manager.GetSteeringInstance<SteerForFlowField>().Weight;
	}

	protected override void Enter()
	{
		base.Enter();
		timeTemp = _timeRecalculatePath;
		Manager.UseSteering<SteerForTargetReynolds>(true);
		Manager.GetSteeringInstance<SteerForFlowField>().Weight = _steerForFloatFieldWeightAdjusted;
		if(Manager.RecalculatePath(Manager.ReturnPosition))
		{
			// corners[1] is the first waypoint after the path's start point, and is only set when
			// the path query succeeds.
			Manager.GetSteeringInstance<SteerForTargetReynolds>().TargetVector = Manager.Path.corners[1];
		}
	}

	protected override void Execute()
	{
		base.Execute();
		// Counts down and rebuilds the path every _timeRecalculatePath seconds; with 0.15 that is
		// about six or seven times a second.
		if((timeTemp -= Time.deltaTime) < 0)
		{
			timeTemp = _timeRecalculatePath;
			if(Manager.RecalculatePath(Manager.ReturnPosition))
			{
				Manager.GetSteeringInstance<SteerForTargetReynolds>().TargetVector = Manager.Path.corners[1];
			}
		}
	}

	protected override void Exit()
	{
		base.Exit();
		Manager.GetSteeringInstance<SteerForFlowField>().Weight = _steerForFlowFieldNormal;
		Manager.Path.ClearCorners();
		Manager.UseSteering<SteerForTargetReynolds>(false);
	}

	private void OnDrawGizmos()
	{
		if(_showDebug == false || Application.isPlaying == false)
			return;
		
		Gizmos.color = Color.green;
		Vector3[] corners = Manager.Path.corners;
		for (int i = 1; i < corners.Length; ++i) 
		{
			Gizmos.DrawLine(corners[i-1], corners[i]);
		}
	}
}
