/*
 * Chases the player by setting the agent destination to the polled player position every
 * _updatePathTime. Enter clears the external attack flag, applies the unit's chase movement values
 * and refreshes the perception memory. Execute counts consecutive fixed steps with an incomplete
 * path in PathIncompleteTimes, which goes back to 0 on a complete path.
 */
using UnityEngine;

public class MarineStateChase : MarineStateBase
{
    public NavMeshPathStatus PathStatus { get; private set; }
    public int PathIncompleteTimes { get; private set; }

    [SerializeField]
    private float _updatePathTime = 0.1f;

    [SerializeField]
    private bool _showGizmos;

    private float _updateTime;
    private PlayerPollingStation _pollingStation;

    public override void Start()
    {
        base.Start();
        _pollingStation = Singleton<PlayerPollingStation>.Instance;
    }

    protected override void Enter()
    {
        base.Enter();

        Manager._externalAttackTriggered = false;

        Manager.AdjustMovementValues(Manager.UnitSettings.ChaseValues);
        Manager.RememberPlayer();

        _updateTime = _updatePathTime;
        PathIncompleteTimes = 0;
        RecalculatePath();
    }

    protected override void Execute()
    {
        base.Execute();

        // With 0.1 and a fixed step of 0.02, the path is recalculated every 5 steps.
        _updateTime -= Time.fixedDeltaTime;

        if (_updateTime <= 0)
        {
            _updateTime = _updatePathTime;
            RecalculatePath();
        }

        // The status is read only after path computation finishes, so pending steps neither raise
        // nor reset the count.
        if (!Manager._agent.pathPending)
        {
            PathStatus = Manager._agent.pathStatus;

            if (PathStatus != NavMeshPathStatus.PathComplete)
            {
                PathIncompleteTimes++;
            }
            else
            {
                PathIncompleteTimes = 0;
            }
        }
    }

    private bool RecalculatePath()
    {
        Vector3 playerPosition = _pollingStation.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
        return Manager._agent.SetDestination(playerPosition);
    }

    void OnDrawGizmos()
    {
        if (Application.isPlaying && _showGizmos)
        {
            if (Entered)
            {
                Gizmos.color = Color.red;
                // Shows the perception memory position, which can differ from the current chase
                // destination.
                Gizmos.DrawSphere(Manager._perception.Memory.LastSensedPosition, 0.5f);
            }
        }
    }

}
