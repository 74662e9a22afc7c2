/*
 * Condition that is true while the assigned highlightable target reports being highlighted.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsBeingHighlighted : Condition
{
	[SerializeField]
	private TargetHighlightable _targetHighlightable;

	public override bool Evaluate()
	{
		return _targetHighlightable.IsHighlighted;
	}
}
