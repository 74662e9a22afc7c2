/// <summary>
/// Beat point GUI state.
/// </summary>
internal enum BeatpointGUIState
{
    /// <summary>
    /// Runs in the order Idle, FadeIN, Visible, FadeOUT.
    /// </summary>
    Idle,
    FadeIN,
    Visible,
    FadeOUT
}
