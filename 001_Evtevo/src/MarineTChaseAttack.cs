/*
 * Fires when the polled player position is closer to the marine than the manager's
 * _localAttackDistance.
 */
using UnityEngine;

public class MarineTChaseAttack : MarineTransitionBase
{
  #region Functions

  public override bool IsTriggered()
  {
    return Vector3.Distance(
      Manager.transform.position,
      Singleton<PlayerPollingStation>.Instance
      .PlayerValues
      .Get(PlayerValuesPollingTypeVector3.Position, this)) < Manager._localAttackDistance;
  }

  #endregion
}
