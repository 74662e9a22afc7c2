/*
 * An action that presses the faked attack input and releases it after a 0.1 delay through
 * DelayExec.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

public class TouchAttack : Action 
{
	public override void Trigger()
	{
		Vector3 direction = (transform.position - PlayerInteractions.Instance.Player.transform.position).normalized;

		TouchInput.FakeAttack(true);
		this.DelayExec(0.1f, () => TouchInput.FakeAttack(false));

	}
}
