/*
 * CrabSpikes fires its own trigger objects in response to a CrabGroupManager's countdown,
 * stop-music and rehide events. On Start it also hands the manager to an IsCrabManagerHidden
 * child. It then sets _onNote's react distance to the distance from this object to its farthest
 * crab.
 */
using UnityEngine;

public class CrabSpikes : MonoBehaviour
{
    [SerializeField]
    private CrabGroupManager _crabOrCrabGroup;
    [SerializeField]
    private GameObject _onCountdownStart;
    [SerializeField]
    private GameObject _onCountdownReset;
    [SerializeField]
    private GameObject _onCountdownFinished;
    [SerializeField]
    private GameObject _onStopTrack;

    private int _startCountdownOnThisBeat;

    [InspectorComment("Is used to adjust ReactOnPlayerDistance", .8f)]
    [SerializeField]
    private OnNoteOffset _onNote;

    private void Start()
    {
        if (_crabOrCrabGroup != null)
        {
            _crabOrCrabGroup.Countdown += CrabOrCrabGroupOnCountdown;
            _crabOrCrabGroup.StopMusic += CrabOrCrabGroupOnStopMusic;
            _crabOrCrabGroup.Rehide += CrabGroupManagerOnRehide;
            // Read once here, so later changes to the manager's value are not seen.
            _startCountdownOnThisBeat = _crabOrCrabGroup.StartCountdownOnThisBeat;
            GetComponentInChildren<IsCrabManagerHidden>().CrabGroupManager = _crabOrCrabGroup;
        }

        // Stays 0 when no group has any crabs.
        float greatestReact = 0f;
        foreach (CrabGroup group in _crabOrCrabGroup.CrabGroups)
        {
            foreach (Crab crab in group.Crabs)
            {
                float react = Vector3.Distance(transform.position, crab.transform.position);
                if (react > greatestReact)
                {
                    greatestReact = react;
                }
            }
        }

        _onNote.SetReactOnPlayerDistance(greatestReact);
    }

    private void CrabOrCrabGroupOnStopMusic()
    {
        TriggerUtility.Trigger(_onStopTrack, this);
    }

    private void CrabGroupManagerOnRehide()
    {
        if (_onCountdownReset != null)
        {
            TriggerUtility.Trigger(_onCountdownReset, this);
        }
    }

    private void CrabOrCrabGroupOnCountdown(int i)
    {
        // With 4, the start trigger fires at 3 and the finished trigger at 0.
        if (i == _startCountdownOnThisBeat - 1)
        {
            TriggerUtility.Trigger(_onCountdownStart, this);
        }
        if (i == 0)
        {
            TriggerUtility.Trigger(_onCountdownFinished, this);
        }
    }
}
