/// <summary>
/// State interface with transitions.
/// </summary>
public interface IStateT
{
	void EntryAction();

	void Action();

	void ExitAction();

	/// <summary>
	/// Transitions are checked to leave this state.
	/// </summary>
	ITranstition[] GetTransitions();
}
