/*
 * Fires while the manager's _isHurt flag is set; MarineStateHurt clears that flag on entry.
 */
using UnityEngine;

public class MarineTMovementHurt : MarineTransitionBase
{
  #region Functions

  public override bool IsTriggered()
  {
    return Manager._isHurt;
  }
  #endregion
}
