/// <summary>
/// The interface for id components
/// </summary>
public interface IBeatpointId
{
	/// <summary>
    /// Gets or sets the id.
	/// </summary>
    int Id { get; set; }
    /// <summary>
    /// Gets the beatpoint count.
    /// </summary>
    int BeatpointCount { get; }
}
