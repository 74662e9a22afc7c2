/// <summary>
/// Condition interface
/// </summary>
public interface ICondition
{
	/// <summary>
	/// evaluate the check
	/// </summary>
	/// <returns>result of the evaluation</returns>
	bool Evaluate();
}
