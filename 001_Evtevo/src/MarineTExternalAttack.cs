using UnityEngine;

/// <summary>
/// Call is external to attack
/// </summary>
public class MarineTExternalAttack : MarineTransitionBase
{
  #region Functions

  public override bool IsTriggered()
  {
    // Set from outside the machine to force an attack.
    return Manager._externalAttackTriggered;
  }
  #endregion
}
