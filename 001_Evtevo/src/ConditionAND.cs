/// <summary>
/// Logical AND of _conditions, stopping at the first false; an empty array yields true.
/// </summary>
public class ConditionAND : Condition
{
	[UnityEngine.SerializeField]
	private Condition[] _conditions;

	public override bool Evaluate()
	{
		foreach (var condition in _conditions)
		{
			if (!condition.Evaluate())
			{
				return false;
			}
		}
		
		return true;
	}
}
