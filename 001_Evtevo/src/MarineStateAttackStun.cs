/*
 * Holds the marine in place facing the player. Enter schedules the optional _delayedAction for
 * _delay seconds later, and stops and clears the agent path before resuming it so later
 * destinations still move it. Execute accumulates the time spent in StateExecutionTime and turns
 * the marine toward the polled player position every fixed step.
 */
using UnityEngine;

public class MarineStateAttackStun : MarineStateBase
{

    [SerializeField]
    private float _delay;
    [SerializeField]
    private GameObject _delayedAction;

    public float StateExecutionTime { get; private set; }

    protected override void Enter()
    {
        base.Enter();

        // Reset on each entry so the timer measures only the current visit.
        StateExecutionTime = 0;

        this.DelayExec(_delay, () =>
        {
            if (_delayedAction != null)
            {
                TriggerUtility.Trigger(_delayedAction, this);
            }
        });

        Manager._agent.Stop(true);
        Manager._agent.ResetPath();
        Manager._agent.Resume();
    }

    protected override void Execute()
    {
        base.Execute();

        StateExecutionTime += Time.fixedDeltaTime;

        Vector3 toPlayer = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this) - Manager.transform.position;
        Manager.transform.rotation = Quaternion.LookRotation(toPlayer.normalized);
    }
}
