/// <summary>
/// Board time span.
/// </summary>
public enum GCBoardTimeSpan
{
    /// <summary>
    /// TODAY is fixed at 0; the others follow as 1 and 2.
    /// </summary>
    TODAY = 0,
    WEEK,
    ALL_TIME
}
