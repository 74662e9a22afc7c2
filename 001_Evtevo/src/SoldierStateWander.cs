/*
 * Start records the navmesh agent's radius and turns tether steering on. Enter shrinks the radius
 * to almost zero and switches obstacle avoidance off. Exit puts the recorded radius back, sets
 * good-quality avoidance whatever it was before, and turns the tether off.
 */
using UnityEngine;

public class SoldierStateWander : SoldierStateBase 
{
   [InspectorComment("Start: Theter On \nNavmeshAgent Radius, ObstacleAvoidance changed, when Enter or Exit\n" +
        "Exit Theter Off", hideField: true)]
    [SerializeField] private float _navmeshAgentRadius;

	public override void Start()
	{
		base.Start();
		_navmeshAgentRadius = Manager.NavMeshAgent.radius;
		Manager.GetSteeringInstance<SteerForTether>().enabled = true;
	}

	protected override void Enter()
	{
		base.Enter();
		Manager.NavMeshAgent.radius = 0.00000001f;
		Manager.NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
	}

	protected override void Exit()
	{
		base.Exit();
		Manager.NavMeshAgent.radius = _navmeshAgentRadius;
		Manager.NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.GoodQualityObstacleAvoidance;
		Manager.GetSteeringInstance<SteerForTether>().enabled = false;
	}
}
