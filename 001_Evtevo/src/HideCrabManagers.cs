/*
 * Hides every crab under the listed crab group managers when triggered and keeps them hidden until
 * Stop forces them back into view. Awake flattens managers, then their groups, then their crabs
 * into one list, so Trigger, Update and Stop reach only the crabs present at Awake. Manager effect
 * sounds are muted from the hide until 0.1 seconds later. While active, Update re-applies 9999
 * hide beats to each crab and recalculates its remaining beats every frame.
 */
using System.Collections.Generic;
using System.Linq;
using Evtevo.TriggerSystem;
using UnityEngine;

public class HideCrabManagers : Action 
{
    [InspectorComment("Set this to >0 to override how many beats the crab should stay hidden.")]
    [SerializeField] private int _overrideHideForAtLeastBeats;
    
    [SerializeField] private List<CrabGroupManager> _crabGroupManagers = new List<CrabGroupManager>();

    [SerializeField] private bool _hideForever;
    [SerializeField] private bool _dontPlaySoundEffect;
    private List<Crab> _crabs;
    private bool _active;

    private void Awake()
    {
        _crabs = _crabGroupManagers.SelectMany(c => c.CrabGroups).SelectMany(c => c.Crabs).ToList();
    }

    private void Update()
    {
        if (_active)
        {
            foreach (var crab in _crabs)
            {
                crab.OverrideHideBeats(9999);
                crab.RecalculateBeatsLeft();
            }
        }
    }

    public override void Trigger()
    {
        foreach (var c in _crabGroupManagers)
        {
            c.DisableEffectSounds(true);
        }

        _active = true;
        foreach (var c in _crabs)
        {
            // With _hideForever the count is 9999; otherwise the inspector value is passed through
            // unchanged.
            c.DoHide(_hideForever ? 9999 : _overrideHideForAtLeastBeats, !_dontPlaySoundEffect);
        }
        
        // Effect sounds are re-enabled only after the hide calls above have already run.
        this.DelayExec(0.1f, () =>
        {
            foreach (var c in _crabGroupManagers)
            {
                c.DisableEffectSounds(false);
            }
        });
    }

    public void Stop()
    {
        _active = false;
        foreach (var c in _crabs)
        {
            c.ForceShow();
        }
    }
}
