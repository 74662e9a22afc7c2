using UnityEngine;

/// <summary>
/// Return to wander start position if position is to far away
/// from start position (tether radius)
/// </summary>
public class MarineTWanderReturn2 : MarineTransitionBase
{
  private MarineStateWander _wanderState;
  public override void Start()
  {
    base.Start();
    _wanderState = GetComponent<MarineStateWander>();

    if (_wanderState == null)
      Debug.LogError("Marine State Wander not found", gameObject);

  }

  public override bool IsTriggered()
  {
    // Fires once the marine is beyond TetherRadius from its start position; area wandering only.
    bool tmpBool = enabled && Vector3.Distance(
      Manager._startPosition,
      Manager.transform.position) > _wanderState.TetherRadius;
    return tmpBool;
  }
}
