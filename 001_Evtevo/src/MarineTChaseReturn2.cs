using UnityEngine;

/// <summary>
/// Call from external to return
/// </summary>
public class MarineTChaseReturn2 : MarineTransitionBase
{
  #region Functions

  public override bool IsTriggered()
  {
    // Set from outside; the return state clears it on entry.
    return Manager._externalReturnTriggered;
  }


  #endregion
}
