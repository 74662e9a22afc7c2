using UnityEngine;

/// <summary>
/// Check if marine has got an target in visibility range
/// </summary>
public class MarineTWanderChase : MarineTransitionBase
{
  public override bool IsTriggered()
  {
    // Needs both a seen target and being armed.
    bool tmpBool = Manager._perception.HasTarget() && Manager.Armed;
    return tmpBool;
  }
}
