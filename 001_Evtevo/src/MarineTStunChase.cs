/*
 * Fires once the sibling stun state's elapsed time exceeds its own StunTime, so the stun length is
 * set on MarineStateStun alone.
 */
using UnityEngine;

public class MarineTStunChase : MarineTransitionBase
{
  #region private fields

  private MarineStateStun _attackStunState;
  #endregion
  #region Functions

  public override void Start()
  {
    base.Start();
    _attackStunState = GetComponent<MarineStateStun>();

    if (_attackStunState == null)
      Debug.LogError("MarineStateStun not found", gameObject);
  }


  public override bool IsTriggered()
  {

    return _attackStunState.StateExecutionTime >
      _attackStunState.StunTime;

  }


  #endregion
}
