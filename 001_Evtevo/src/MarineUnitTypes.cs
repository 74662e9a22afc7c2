/// <summary>
/// Marine unit types.
/// </summary>
public enum MarineUnitTypes
{
    /// <summary>
    /// Normal is the default value, 0.
    /// </summary>
    Normal,
    Shielded,
    Invisible
}
