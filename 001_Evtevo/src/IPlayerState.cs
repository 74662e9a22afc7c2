/// <summary>
/// Player state interface.
/// </summary>
public interface IPlayerState
{
	/// <summary>
	/// Enter, then Execute and FixedExecute each frame, then Exit.
	/// </summary>
	float MaxSpeed { get; }

	void Enter();

	void Execute();

	void FixedExecute();

	void Exit();
}
