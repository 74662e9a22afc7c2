/// <summary>
/// Logical operator.
/// </summary>
public enum Operator
{
	/// <summary>
	/// True or False selects the expected result of a check.
	/// </summary>
	True,
	False
}
