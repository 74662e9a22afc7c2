/*
 * CrabGroup makes several crabs hide and count down as one. Start subscribes to each crab's events
 * and marks the crab as grouped, so the group takes over the muting a lone crab does itself. When
 * the last crab hides, the group raises GroupHidden for its CrabGroupManager, mutes the track, and
 * forwards that crab's Countdown as its own. The manager pushes hide lengths and countdown start
 * beats down through the public setters.
 */
using System;
using System.Linq;
using UnityEngine;

public class CrabGroup : CrabCountdownBase
{
    [SerializeField]
    private Crab[] _crabs;

    [SerializeField]
    private GameObject _onCountdownStart;
    [SerializeField]
    private GameObject _onCountdownFinished;
    [SerializeField]
    private GameObject _onCountdownReset;
    [SerializeField]
    private GameObject _onStopTrack;
    [SerializeField]
    [InspectorComment("Set this to >0 to override how many beats this CrabGroup should stay hidden.", .8f)]
    private int _overrideHideForAtLeastBeats;
    [SerializeField]
    private bool _dontHideWithOtherGroups;

    private int _startCountdownOnThisBeat;
    private int _hideForBeats;
    private Crab _initiatorCrab;

    public event Action<CrabGroup, int, bool> GroupHidden;
    public event Action<CrabGroup, int> GroupReHidden;

    /// <summary>
    /// All returns true for an empty array. Crabs in Emerge count as not hidden.
    /// </summary>
    public bool AllHidden { get { return Crabs.All(c => c.IsHidden); } }
    public Crab[] Crabs { get { return _crabs; } }
    public CrabGroupManager Manager { get; set; }
    public int StartCountdownOnThisBeat
    {
        get { return _startCountdownOnThisBeat; }
        set { _startCountdownOnThisBeat = value; }
    }

    private void Start()
    {
        foreach (Crab crab in Crabs)
        {
            crab.Hidden += CrabOnHidden;
            crab.ReHidden += CrabOnReHidden;
            crab.StopMusic += CrabOnStopMusic;
            crab.PlayerNoLongerNear += CrabOnPlayerNoLongerNear;
            crab.PartOfGroup = true;
            crab.Group = this;
        }
        // Only the first crab's Unhidden unmutes the track for the whole group.
        if (Crabs.Length > 0)
        {
            Crabs[0].Unhidden += OnUnhidden;
        }
    }

    public void InitSetHideForAtLeastBeats(int val)
    {
        // A positive _overrideHideForAtLeastBeats wins over the manager's value. The result is
        // kept for the GroupHidden and GroupReHidden events.
        _hideForBeats = _overrideHideForAtLeastBeats > 0 ? _overrideHideForAtLeastBeats : val;
        SetHideForAtLeastBeats(_hideForBeats);
    }

    public void SetHideForAtLeastBeats(int val)
    {
        foreach (Crab crab in Crabs)
        {
            crab.HideForAtLeastBeats = val;
            // Each crab's beat count and show timer restart from the new value.
            crab.RecalculateBeatsLeft();
        }
    }

    public void HideAllCrabs()
    {
        // With _dontHideWithOtherGroups set, the whole call is ignored, including the reset
        // trigger.
        if (!_dontHideWithOtherGroups)
        {
            if (_onCountdownReset)
                TriggerUtility.Trigger(_onCountdownReset, this);

            foreach (var crab in Crabs)
            {
                crab.ForceHide();
            }
        }
    }

    private void CrabOnReHidden(Crab crab)
    {
        // The crab whose rehide completes the group becomes the new initiator. Its Countdown
        // replaces the previous crab's, so a single crab drives the group's countdown.
        if (AllHidden)
        {
            if (_initiatorCrab != null)
            {
                _initiatorCrab.Countdown -= OnContdown;
            }

            crab.Countdown += OnContdown;
            _initiatorCrab = crab;
            if (GroupReHidden != null)
            {
                GroupReHidden(this, _hideForBeats);
            }
        }
    }

    private void CrabOnStopMusic()
    {
        if (AllHidden)
        {
            OnStopMusic();

            TriggerUtility.Trigger(_onStopTrack, this);
        }
    }

    private void OnUnhidden(Crab crab)
    {
        AudioSequencer.Instance.Unmute(this, crab.AudioTrackMechanic.THToSingleArray(), canStartTrack: true);
    }

    private void OnContdown(int i)
    {
        OnCountdown(i);
        // With StartCountdownOnThisBeat 4, the start trigger fires when the crab reports 3.
        if (i == StartCountdownOnThisBeat - 1 && _onCountdownStart)
        {
            TriggerUtility.Trigger(_onCountdownStart, this);
        }
        if (i == 0)
        {
            _initiatorCrab.Countdown -= OnContdown;


            if (_onCountdownFinished)
            {
                TriggerUtility.Trigger(_onCountdownFinished, this);
            }
            
        }
    }

    /// <summary>
    /// Every crab except the one just hidden from Idle restarts its count and timer, so the group
    /// waits a full count again.
    /// </summary>
    private void CrabOnPlayerNoLongerNear(Crab crab)
    {
        foreach (Crab crabToChange in Crabs.Where(c => c != crab))
        {
            crabToChange.RecalculateBeatsLeft();
        }
    }

    private void CrabOnHidden(Crab crab)
    {
        
        if (AllHidden)
        {
            if (GroupHidden != null)
            {
                // Fires only when this crab completes the group. Its SetIgnoreRehide value goes to
                // the manager, and it becomes the countdown source.
                GroupHidden(this, _hideForBeats, crab.SetIgnoreRehide);
            }

            crab.Countdown += OnContdown;
            _initiatorCrab = crab;
            AudioSequencer.Instance.Mute(this, crab.AudioTrackMechanic);
        }
    }

    public void SetIgnoreRehide(bool ignore)
    {
        foreach(Crab c in _crabs)
        {
            c.IgnoreRehide = ignore;
        }
    }
}
