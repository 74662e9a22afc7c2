/*
 * Leaves the attack stun once the sibling MarineStateAttackStun has run longer than _stunTime.
 * That state is found on the same GameObject in Start.
 */
using UnityEngine;

public class MarineTAttackStunAttackExecution : MarineTransitionBase
{
  #region Inspector fields

  [SerializeField]
  private float _stunTime = 0.5f;

  private MarineStateAttackStun _stateAttackStun;
  #endregion
  #region Functions

  public override void Start()
  {
    base.Start();
    _stateAttackStun = GetComponent<MarineStateAttackStun>();

    if (_stateAttackStun == null)
      Debug.LogError("Could not find MarineStateAttackStun in Transition", gameObject);

  }

  public override bool IsTriggered()
  {
    // The comparison is strict, so with the default 0.5 exactly half a second does not yet
    // trigger.
    return _stateAttackStun.StateExecutionTime > _stunTime;
  }

  #endregion
}
