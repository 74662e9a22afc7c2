/*
 * Walks the marine back to the manager's start position, reissuing the destination every
 * _updatePathTime seconds. Once no path is pending, it counts consecutive ticks with a partial or
 * invalid path and resets the count on a complete one. MarineTReturnWander2 reads that count.
 */
using UnityEngine;

public class MarineStateReturn : MarineStateBase
{
  [SerializeField]
  private float _updatePathTime = 0.1f;
  private float _updateTime;

  public NavMeshPathStatus PathStatus { get; private set; }
  public int PathIncompleteTimes { get; private set; }

  protected override void Enter()
  {
    base.Enter();

    // Clears the external request so the transitions that read it do not fire again right away.
    Manager._externalReturnTriggered = false;
    _updateTime = _updatePathTime;
    PathIncompleteTimes = 0;

    RecalculatePath();
  }

  protected override void Execute()
  {
    base.Execute();

    _updateTime -= Time.fixedDeltaTime;

    if (_updateTime <= 0)
    {
      _updateTime = _updatePathTime;
      RecalculatePath();
    }

    if (!Manager._agent.pathPending)
    {
      PathStatus = Manager._agent.pathStatus;

      if (PathStatus != NavMeshPathStatus.PathComplete)
        PathIncompleteTimes++;
      else
        PathIncompleteTimes = 0;
    }
  }

  private bool RecalculatePath()
  {
    return Manager._agent.SetDestination(Manager._startPosition);
  }
  #region Functions
  #endregion
}
