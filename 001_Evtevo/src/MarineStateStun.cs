/*
 * Holds the marine stunned and counts the time spent in the state. The manager is marked dashable
 * only between Enter and Exit. MarineTStunChase and MarineTStunRetarget compare the elapsed time
 * with StunTime.
 */
using UnityEngine;

public class MarineStateStun : MarineStateBase
{
  #region Inspector fields

  [SerializeField]
  private float _stunTime = 4;
  #endregion


  #region Properties

  public float StateExecutionTime { get; private set; }
  #endregion
  #region Properties

  public float StunTime
  {
    get { return _stunTime; }
  }
  #endregion
  #region Functions

  protected override void Enter()
  {
    base.Enter();
    StateExecutionTime = 0;
    Manager.SetDashable(true);
  }

  protected override void Execute()
  {
    base.Execute();
    StateExecutionTime += Time.fixedDeltaTime;
  }

  protected override void Exit()
  {
    base.Exit();
    Manager.SetDashable(false);
  }

  #endregion
}
