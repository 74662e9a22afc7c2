/*
 * Action that calls Achievements.ResetStatsAndAchievements when fired.
 */
using UnityEngine;

public class ResetStatsAndAchievements : Evtevo.TriggerSystem.Action {
    public override void Trigger()
    {
        Achievements.ResetStatsAndAchievements();
    }
}
