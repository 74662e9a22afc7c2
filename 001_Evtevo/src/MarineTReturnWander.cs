/*
 * Fires once the marine is within _arriveDistance, two units by default, of the manager's start
 * position.
 */
using UnityEngine;

public class MarineTReturnWander : MarineTransitionBase
{
  #region Inspector fields

  [SerializeField]
  private float _arriveDistance = 2;
  #endregion
  #region Functions

  public override bool IsTriggered()
  {
    return Vector3.Distance(Manager._startPosition, Manager.transform.position) < _arriveDistance;
  }

  #endregion
}
