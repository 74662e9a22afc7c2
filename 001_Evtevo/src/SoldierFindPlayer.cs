/*
 * Chases the player as one state of the hierarchical state machine. On entry it plans a navmesh
 * path to the player and turns on target-seeking steering and the faster vehicle values. While
 * active it replans on a fixed interval and aims the steering at the next corner. On exit it
 * clears the path and turns that steering off. The path lives on the shared manager, which the
 * gizmo drawing also reads.
 */
using UnityEngine;

public class SoldierFindPlayer : SoldierStateBase
{
    [SerializeField]
    private bool _showDebug;

    [SerializeField]
    [InspectorCommentAttribute("Enter: TargetReynolds on, IncreaseVehicleValues\nExecute: RecalculatePath, SetTargetVector TargetReynolds \nExit: TargetReynolds off, ", 1f, 1f, 0f, true)]
    private bool _commentVariable;

    [SerializeField]
    private float _timeRecalculatePath = 0.15f;

    /// <summary>
    /// Seconds left until the next replan; reset to the interval on Enter and each time it runs
    /// out.
    /// </summary>
    private float timeTemp;

    protected override void Awake()
    {
        base.Awake();
        Manager.AddState(this);
    }

    public override void Start()
    {
        base.Start();
    }

    protected override void Enter()
    {
        base.Enter();
        timeTemp = _timeRecalculatePath;
        // Recalculate Path
        Manager.RecalculatePath(PlayerInteractions.Instance.Player.transform.position);
        // TargetReynolds anlassen
        Manager.UseSteering<SteerForTargetReynolds>(true);
        // Fight Values anlassen
        Manager.UseIncreasedVehicleValues();
    }

    protected override void Execute()
    {
        base.Execute();
        // Counts down and tests in one step; with the default 0.15 s at 60 fps (about 0.0167 s a
        // frame) this replans about every ninth frame.
        if ((timeTemp -= Time.deltaTime) < 0.0f)
        {
            timeTemp = _timeRecalculatePath;
            if (Manager.RecalculatePath(PlayerInteractions.Instance.Player.transform.position))
            {
                // Corner 0 is the soldier's own start position, so index 1 is the next waypoint to
                // steer for.
                Manager.GetSteeringInstance<SteerForTargetReynolds>().TargetVector = Manager.Path.corners[1];
            }

        }
    }

    protected override void Exit()
    {
        base.Exit();
        // Alten Path löschen
        Manager.Path.ClearCorners();
        Manager.UseSteering<SteerForTargetReynolds>(false);
    }

    private void OnDrawGizmos()
    {
        if (!_showDebug || !Application.isPlaying)
        {
            return;
        }
        if (Manager.Path.status != NavMeshPathStatus.PathComplete)
        {
            return;
        }
        Gizmos.color = Color.yellow;
        Vector3[] path = Manager.Path.corners;
        for (int i = 1; i < path.Length; i++)
        {
            Gizmos.DrawLine(path[i - 1], path[i]);
        }

    }
}
