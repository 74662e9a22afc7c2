using UnityEngine;

/// <summary>
/// Check if player escaped vision
/// Then return
/// </summary>
public class MarineTChaseReturn1 : MarineTransitionBase
{
  #region Functions

  public override bool IsTriggered()
  {
    // Disabling the component switches this exit off.
    return enabled && !Manager._perception.HasTarget();
  }

  #endregion
}
