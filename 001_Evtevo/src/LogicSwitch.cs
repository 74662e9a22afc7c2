/*
 * When triggered, counts the expressions that hold. If the count reaches the required number it
 * runs its objects and actions; otherwise it triggers a single fallback object.
 */
using System.Linq;
using Evtevo;
using Evtevo.TriggerSystem;
using UnityEngine;

public class LogicSwitch : ActionTrigger {
	[SerializeField]
	private Expression[] _expressions;
	[SerializeField]
	private GameObject _onElse;
	[SerializeField]
	private int _requiredTrueExpressions = 1;

	private int _trueExpressionsCount;

	private void Start() {
	}

	/// <summary>
	/// Editor default: trigger this object and use a condition as the first expression. It looks on
	/// this object first, then its children, then the first triggered object.
	/// </summary>
	private void Reset() {
		ObjectsToTrigger[0] = gameObject;
		if (GetComponent<Condition>()) {
			_expressions[0] = new Expression { Condition = GetComponent<Condition>() };
		} else if (GetComponentInChildren<Condition>()) {
			_expressions[0] = new Expression { Condition = GetComponentInChildren<Condition>() };
		} else if (ObjectsToTrigger[0].GetComponent<Condition>()) {
			_expressions[0] = new Expression { Condition = ObjectsToTrigger[0].GetComponent<Condition>() };
		}
	}

	public override void Trigger() {
		_trueExpressionsCount = 0;
		foreach (Expression expression in _expressions) {
			// An expression counts only when its condition matches the operator; any other
			// operator value adds nothing.
			switch (expression.Operator) {
				case Operator.True:
					if (expression.Condition.Evaluate())
						_trueExpressionsCount++;
					break;
				case Operator.False:
					if (!expression.Condition.Evaluate())
						_trueExpressionsCount++;
					break;
			}
		}

		// Example: with two of three expressions holding and 1 required, 2 >= 1 runs. With 0
		// required the switch always runs, even with no expressions.
		if (_trueExpressionsCount >= _requiredTrueExpressions) {
			Run();
		} else {
			TriggerUtility.Trigger(_onElse, this);
		}
	}

	/// <summary>
	/// Logs and returns false at the first missing triggered object, or at the first expression
	/// that is missing or has no condition.
	/// </summary>
	private bool CheckReferences() {
		if (ObjectsToTrigger.Any(o => o == null)) {
			Debug.LogError("empty / missing object in 'ObjectsToTrigger' on Logicswitch!", this);
			return false;
		}
		if (_expressions.Any(o => o == null || o.Condition == null)) {
			Debug.LogError("empty / missing object in 'Expressions' on Logicswitch!", this);
			return false;
		}
		return true;
	}
}
