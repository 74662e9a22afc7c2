/*
 * Fires as soon as the manager's _localHealth drops to zero or below, however long the marine has
 * been hurt.
 */
using UnityEngine;

public class MarineTHurtDie : MarineTransitionBase
{
  #region private fields

  private MarineStateHurt _hurtState;
  #endregion
  #region Functions

  public override void Start()
  {
    base.Start();

    _hurtState = GetComponent<MarineStateHurt>();

    if (_hurtState == null)
      Debug.LogError("MarineStateHurt not found!", gameObject);
  }

  public override bool IsTriggered()
  {
    return Manager._localHealth <= 0;
  }

  #endregion
}
