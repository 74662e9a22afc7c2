using UnityEngine;

/// <summary>
/// Check if marine has got an target in visibility range
/// </summary>
public class MarineTReturnChase : MarineTransitionBase
{
  #region Functions

  public override bool IsTriggered()
  {
    // Only an armed marine resumes the chase.
    return Manager._perception.HasTarget() && Manager.Armed;
  }

  #endregion
}
