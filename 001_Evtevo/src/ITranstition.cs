/// <summary>
/// State transition interface.
/// </summary>
public interface ITranstition
{
	/// <summary>
	/// The condition decides IsTriggered; Action runs on the switch.
	/// </summary>
	ICondition Conditions { get; }

	bool IsTriggered();

	IStateT GetTargetState();

	void Action();
}
