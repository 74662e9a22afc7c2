/// <summary>
/// HSM result.
/// </summary>
public struct HSMResult
{
    /// <summary>
    /// Level paired with the transition for a hierarchical state machine result.
    /// </summary>
    public int level;
    public HSMTransition transition;
}
