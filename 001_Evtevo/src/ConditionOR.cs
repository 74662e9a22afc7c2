/// <summary>
/// Logical OR of _conditions, returning at the first true; an empty array yields false.
/// </summary>
public class ConditionOR : Condition
{
	[UnityEngine.SerializeField]
	private Condition[] _conditions;

	public override bool Evaluate()
	{
		foreach (var condition in _conditions)
		{
			if (condition.Evaluate())
			{
				return true;
			}
		}
		
		return false;
	}
}
