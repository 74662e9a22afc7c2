/// <summary>
/// State interface.
/// </summary>
public interface IState
{
	/// <summary>
	/// Enter once, Execute repeatedly, Exit once.
	/// </summary>
	void Enter();

	void Execute();

	void Exit();
}
