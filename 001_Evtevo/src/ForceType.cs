/// <summary>
/// Force type.
/// </summary>
internal enum ForceType
{
    /// <summary>
    /// Constant or time-dependent force.
    /// </summary>
    Constant,
    TimeDependent,
    AreaEffector
}
