/*
 * Each tap flips the faked attack input between on and off.
 */
using UnityEngine;

public class ToggleAttackOnTap : TouchBase
{
	public override void Tapped()
	{
		TouchInput.FakeAttack(!TouchInput.FakeAttackActive);
	}
}
