/*
 * Fires as soon as the sibling MarineStateAttackExecution reports its attack finished. Start looks
 * that state up on the same GameObject and logs an error if it is missing.
 */
using UnityEngine;

public class MarineTAttackExecutionStun : MarineTransitionBase
{
  #region private fields

  private MarineStateAttackExecution _attackExecutionState;
  #endregion
  #region Functions

  public override void Start()
  {
    base.Start();
    _attackExecutionState = GetComponent<MarineStateAttackExecution>();

    if (_attackExecutionState == null)
      Debug.LogError("MarineStateAttackExecution not found", gameObject);
  }

  public override bool IsTriggered()
  {
    return _attackExecutionState.AttackFinished;
  }


  #endregion
}
