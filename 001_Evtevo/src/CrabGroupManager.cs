/*
 * CrabGroupManager coordinates several CrabGroups as one puzzle. The first group to hide fully
 * becomes the initiator, every other group is force-hidden with the same beat count, and the
 * initiator's countdown is forwarded as the manager's own. While hidden, the audio trigger volume
 * is overridden to zero. When the countdown reaches 0, the initiator is released, the override is
 * cleared and show triggers fire. A rehide resets the hide length for all groups and raises
 * Rehide.
 */
using System.Linq;
using UnityEngine;

public class CrabGroupManager : CrabCountdownBase
{
    [SerializeField]
    private CrabGroup[] _crabGroups;

    [InspectorComment("Wrong name, this means how many beats the countdown will run!", .8f)]
    [SerializeField]
    private int _startCountdownOnThisBeat;

    [SerializeField]
    private GameObject _onCountdownStart;
    [SerializeField]
    private GameObject _onCountdownReset;
    [SerializeField]
    private GameObject _onCountdownFinished;
    [SerializeField]
    private GameObject _onStopTrack;

    [SerializeField]
    private GameObject _onHide;
    [SerializeField]
    private GameObject _onShow;

    [SerializeField]
    private AudioTrigger3D _audioTrigger;

    [SerializeField]
    private AudioEffect _hideEffect;
    /// <summary>
    /// Set by the first group to hide fully and cleared when its countdown reaches 0. While it is
    /// set, GroupHidden from other groups is ignored.
    /// </summary>
    private CrabGroup _initiatorGroup;
    private bool _hidden;
    private bool _countdownRunning;

    [SerializeField]
    private int _hideForAtLeastBeats = 4;
    private bool _dontPlayEffects;
    private bool _ignoreRehide;

    public bool Hidden { get { return _hidden; } }
    public int StartCountdownOnThisBeat { get { return _startCountdownOnThisBeat; } }
    public CrabGroup[] CrabGroups { get { return _crabGroups; } }

    public void DisableEffectSounds(bool disable)
    {
        _dontPlayEffects = disable;
    }

    private void Start()
    {
        foreach (CrabGroup @group in CrabGroups)
        {
            // The group's Manager is what grouped crabs use to play their hide effects.
            @group.Manager = this;
            @group.GroupHidden += CrabOnGroupHidden;
            @group.GroupReHidden += CrabOnGroupReHidden;

            // Groups compare countdown values with this to fire their own start triggers.
            @group.StartCountdownOnThisBeat = StartCountdownOnThisBeat;
            @group.InitSetHideForAtLeastBeats(_hideForAtLeastBeats);
        }
    }

    private void CrabOnGroupReHidden(CrabGroup crabGroup, int hideForBeats)
    {
        // Acts only once the rehidden group is fully hidden. Every group is then reset to the same
        // beat count and force-hidden, and the initiator stays the same.
        if (crabGroup.AllHidden)
        {
            crabGroup.SetHideForAtLeastBeats(hideForBeats);
            StopCountdownTrack();

            OnRehide();

            if (_onCountdownReset != null)
            {
                TriggerUtility.Trigger(_onCountdownReset, this);
            }

            PlayEffect(_hideEffect);

            foreach (CrabGroup group in CrabGroups)
            {
                group.SetHideForAtLeastBeats(hideForBeats);
                group.HideAllCrabs();
            }
        }
    }

    private void StopCountdownTrack()
    {
        _countdownRunning = false;
    }

    private void Update()
    {
        if (_countdownRunning)
        {
            
        }
    }

    private void CrabOnCountdown(int i)
    {
        OnCountdown(i);
        // With 4 this fires when the countdown reports 3.
        if (i == StartCountdownOnThisBeat - 1)
        {
            StartCountdownTrack();

            TriggerUtility.Trigger(_onCountdownStart, this);
        }
        if (i == 0)
        {
            // A rehide block set by the initiator is lifted for every group only when the
            // countdown finishes.
            if (_ignoreRehide)
            {
                foreach (CrabGroup crabGroup in CrabGroups)
                {
                    crabGroup.SetIgnoreRehide(false);
                }

                _ignoreRehide = false;
            }

            _initiatorGroup.Countdown -= CrabOnCountdown;
            // Clearing the initiator lets the next fully hidden group start a new cycle.
            _initiatorGroup = null;
            StopCountdownTrack();

            TriggerUtility.Trigger(_onCountdownFinished, this);
            _audioTrigger.OverrideVolume = null;
            _hidden = false;

            if (_onShow != null)
            {
                TriggerUtility.Trigger(_onShow, this);
            }
        }
    }

    private void StartCountdownTrack()
    {
        _countdownRunning = true;
    }

    private void CrabOnGroupHidden(CrabGroup group, int hideForBeats, bool ignoreRehide)
    {
        if (_initiatorGroup != null && group != _initiatorGroup)
            return;

        // Once set, the flag stays until the countdown reaches 0, even if later hides pass false.
        if (ignoreRehide)
        {
            _ignoreRehide = true;
        }

        _initiatorGroup = group;
        group.Countdown += CrabOnCountdown;
        group.StopMusic += GroupOnStopMusic;
        group.SetHideForAtLeastBeats(hideForBeats);

        foreach (CrabGroup groupToChange in CrabGroups.Where(c => c != group))
        {
            groupToChange.SetHideForAtLeastBeats(hideForBeats);
            groupToChange.HideAllCrabs();

            if (ignoreRehide)
            {
                groupToChange.SetIgnoreRehide(true);
            }
        }

        // The volume override stays at zero until the countdown reaches 0.
        _audioTrigger.OverrideVolume = 0f;
        _hidden = true;

        if (_onHide != null)
        {
            TriggerUtility.Trigger(_onHide, this);
        }

        PlayEffect(_hideEffect);
    }

    private void GroupOnStopMusic()
    {
        OnStopMusic();
        TriggerUtility.Trigger(_onStopTrack, this);
        // The handler unsubscribes after its first call, so the stop triggers fire once until
        // CrabOnGroupHidden subscribes again.
        _initiatorGroup.StopMusic -= GroupOnStopMusic;
    }
    public void PlayEffect(AudioEffect effect)
    {
        // Effects are skipped after DisableEffectSounds(true) and otherwise play at the audio
        // trigger's Volume.
        if (!_dontPlayEffects)
        { 
            AudioSequencer.Instance.PlayEffect(effect, _audioTrigger.Volume, false);
        }
    }
}
