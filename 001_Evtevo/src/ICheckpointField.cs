/// <summary>
/// Checkpoint field interface.
/// </summary>
public interface ICheckpointField
{
    /// <summary>
    /// The index and the checkpoint object should refer to the same checkpoint.
    /// </summary>
    int CheckpointIndex { get; set; }
    Checkpoint Checkpoint { get; }
}
