/*
 * Debug transition that fires while the M key is held and the component is enabled.
 */
using UnityEngine;

public class MarineTWanderChaseTest : MarineTransitionBase
{
  public override bool IsTriggered()
  {
    return enabled && Input.GetKey(KeyCode.M);
  }
}
