/// <summary>
/// Collection type.
/// </summary>
public enum GCCollectionType
{
    /// <summary>
    /// FRIENDS is 0 and GLOBAL is 1.
    /// </summary>
    FRIENDS,
    GLOBAL
}
