/*
 * On trigger, turns its own transform by _degreesToRotate through CustomRotateRelative.
 */
using UnityEngine;

public class Rotatable : Evtevo.TriggerSystem.Action
{
	[SerializeField]
	private float _degreesToRotate;
	public override void Trigger()
    {
		transform.CustomRotateRelative(_degreesToRotate);
    }
}
