using UnityEngine;

/// <summary>
/// Call is external too return
/// </summary>
public class MarineTWanderReturn : MarineTransitionBase
{
  #region Functions

  public override bool IsTriggered()
  {
    // Same external flag that MarineStateReturn clears.
    return Manager._externalReturnTriggered;
  }

  #endregion
}
