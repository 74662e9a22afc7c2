/*
 * Action that unlocks the serialized achievement through Achievements.UnlockAchievement when
 * fired.
 */
using UnityEngine;

public class UnlockAchievement : Evtevo.TriggerSystem.Action {
    [SerializeField] private Achievement _achievement;

    public override void Trigger()
    {
		Achievements.UnlockAchievement(_achievement);
    }
}
