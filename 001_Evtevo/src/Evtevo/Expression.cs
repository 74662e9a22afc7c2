/*
 * Pairs a condition with an operator that says whether it must be true or false to count.
 */
namespace Evtevo {
	[System.Serializable]
	[ReferenceCheckable]
	public class Expression {
		public Condition Condition;
		public Operator Operator;
	}
}
