/*
 * Moves its own transform by _translation in local space on each trigger.
 */
using UnityEngine;

public class Translatable : Evtevo.TriggerSystem.Action
{
	[SerializeField]
    private Vector3 _translation;

	public override void Trigger()
	{
        transform.Translate(_translation);
	}
}
