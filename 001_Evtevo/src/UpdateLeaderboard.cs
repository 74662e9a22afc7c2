/*
 * Holds only an inspector-set leaderboard name and score, with no methods of its own.
 */
using Evtevo.TriggerSystem;

using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class UpdateLeaderboard : Action {
    [SerializeField]
    private string _leaderboardName;

    [SerializeField]
    private int _score;
}
