/*
 * Triggering switches each of the four side triggers of the CameraGeneralTriggerAdjustments
 * registered under _nameToAffect on or off, one flag per side.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class CameraGeneralTrigger : Action
{
	#region Inspector

	[SerializeField]
	private string _nameToAffect;

	[SerializeField]
	private bool _enableBottom;

	[SerializeField]
	private bool _enableTop;

	[SerializeField]
	private bool _enableLeft;

	[SerializeField]
	private bool _enableRight;

	#endregion

	public override void Trigger()
	{
		CameraGeneralTriggerAdjustments.EnableTrigger(_nameToAffect, _enableTop, _enableBottom, _enableLeft, _enableRight);
	}
}
