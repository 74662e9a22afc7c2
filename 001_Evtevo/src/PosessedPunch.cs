/*
 * Trigger action that makes the possessed Beatbuddy press its attack button.
 */
using Evtevo.TriggerSystem;

public class PosessedPunch : Action
{
	public override void Trigger()
	{
		BeatbuddyPossessed.Instance.PressAttackButton();
	}
}
