/// <summary>
/// Custom level data check interface.
/// </summary>
public interface ICustomLevelDataCheck
{
    /// <summary>
    /// Probably the number of key checks that must be true out of KeysToCheck.
    /// </summary>
    string[] KeysToCheck { get; set; }
    int RequiredTrueExpressions { get; set; }
}
