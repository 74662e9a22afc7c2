/*
 * A trigger-system action that passes its configured flag to a tap script's highlight-disable
 * override.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OverrideTapHighlight : Action 
{
	[SerializeField]
	private TouchBase _highlightTapScript;

	[SerializeField]
	private bool _highlightActive;

	public override void Trigger()
	{
		_highlightTapScript.OverrideDisableHighlight(_highlightActive);
	}
}
