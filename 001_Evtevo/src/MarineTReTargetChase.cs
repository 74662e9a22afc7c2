/*
 * Returns the marine to chasing once the sibling retarget state has run longer than _retargetTime.
 * With the defaults of 3 s here and 2 s of backing away in the retarget state, about one second of
 * sidestepping remains.
 */
using UnityEngine;

public class MarineTReTargetChase : MarineTransitionBase
{
  #region Inspector fields

  [SerializeField]
  private float _retargetTime = 3;

  private MarineStateRetarget _retargetState;
  #endregion
  #region Functions
  public override void Start()
  {
    base.Start();
    _retargetState = GetComponent<MarineStateRetarget>();

    if (_retargetState == null)
      Debug.LogError("MarineStateRetarget not found: ", gameObject);
  }

  public override bool IsTriggered()
  {
    return _retargetState.StateExecutionTime > _retargetTime;
  }
  #endregion
}
