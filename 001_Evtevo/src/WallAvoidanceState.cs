// The game's own wall-avoidance states (missing from the first commit), written from SteerForWallAviodance.

/// <summary>
/// Idle until a sensor hits, Avoid while hitting, AvoidLast while the last avoid force is held.
/// </summary>
public enum WallAvoidanceState
{
    Idle,
    Avoid,
    AvoidLast
}
