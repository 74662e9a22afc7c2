/*
 * Sends the marine back to chasing once the sibling hurt state's StateExecutionTime exceeds
 * _hurtTime, which is one second by default.
 */
using UnityEngine;

public class MarineTHurtChase : MarineTransitionBase
{
  #region Inspector fields

  [SerializeField]
  private float _hurtTime = 1;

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
    return _hurtState.StateExecutionTime > _hurtTime;
  }

  #endregion
}
