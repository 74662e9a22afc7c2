/*
 * Action that runs the base Trigger, then tells the assigned FallingStoneGroup to apply gravity.
 */
using UnityEngine;

public class ApplyGravityToFallingStones : Evtevo.TriggerSystem.Action {
	[SerializeField] private FallingStoneGroup _stoneGroup;


    public override void Trigger()
    {
        base.Trigger();

		_stoneGroup.ApplyGravity();
    }
}
