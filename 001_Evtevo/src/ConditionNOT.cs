/// <summary>
/// Inverts the result of the single wrapped _condition.
/// </summary>
public class ConditionNOT : Condition
{
	[UnityEngine.SerializeField]
	private Condition _condition;
	
	public override bool Evaluate()
	{
		return !_condition.Evaluate();
	}
}
