// The game's own empty polling key (missing from the first commit), written from PlayerPollingStation.

/// <summary>
/// Key type for a polling station slot that holds no values (the input station has no floats).
/// </summary>
public enum NoValues
{
}
