/*
 * Condition that is true whenever the referenced ToggleTargetHighlight has a non-null last
 * highlight target.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsHighlighting : Condition
{
	[SerializeField]
	private ToggleTargetHighlight _toggleTargetHighlight;

	public override bool Evaluate()
	{
		return _toggleTargetHighlight.LastHighlightTarget != null;
	}
}
