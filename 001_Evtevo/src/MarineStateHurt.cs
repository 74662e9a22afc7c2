/*
 * Pushes the marine away from the player after a hit and times how long it stays hurt. Enter drops
 * the current path and takes the push direction from the polled player position. Execute then
 * moves the agent along that direction until the push time runs out.
 */
using UnityEngine;

public class MarineStateHurt : MarineStateBase
{
  #region Inspector fields

  [SerializeField]
  private float _pushBackVelocity = 5;
  private float _pushBackVelocityTemp;

  [SerializeField]
  private float _pushBackTime = 0.5f;

  #endregion

  #region private fields

  private Vector3 _direction;

  #endregion
  #region Properties

  public float StateExecutionTime { get; private set; }
  public float PushBackTimeTemp { get; private set; }

  #endregion
  #region Functions

  protected override void Enter()
  {
    base.Enter();

    // Clearing the flag here stops MarineTMovementHurt, which reads it, from firing again.
    Manager._isHurt = false;
    Manager._agent.Stop(true);
    Manager._agent.ResetPath();
    Manager._agent.Resume();
    StateExecutionTime = 0;
    PushBackTimeTemp = _pushBackTime;
    _pushBackVelocityTemp = _pushBackVelocity;

    _direction = Manager.transform.position - Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
    _direction.Normalize();
  }

  protected override void Execute()
  {
    base.Execute();
    StateExecutionTime += Time.fixedDeltaTime;

    if ((PushBackTimeTemp -= Time.deltaTime) > 0)
    {

      // The step shrinks with the remaining time. For example, velocity 5, 0.3 s left and a fixed
      // step of 0.02 give 5*0.3*0.02 = 0.03 units, so the push eases out to zero.
      var move = _direction * _pushBackVelocityTemp * PushBackTimeTemp * Time.fixedDeltaTime;
      Manager._agent.Move(move);
    }
  }

  #endregion
}
