/*
 * Action that hides the crab when triggered. While the crab is already hidden, another hit
 * re-hides it only once per stun window of _stunTime seconds.
 */
using Evtevo.TriggerSystem;
using System.Collections;
using UnityEngine;

public class HideCrab : Action
{
    [SerializeField]
    private Crab _crab;

    /// <summary>
    /// Passed straight to Crab.DoHide; values of 0 or less leave the crab's own hide duration in
    /// place.
    /// </summary>
    [SerializeField, InspectorComment("Set this to >0 to override how many beats the crab should stay hidden.")]
    private int _overrideHideForAtLeastBeats;

    [SerializeField]
    private float _stunTime;

    [SerializeField]
    private bool _dontPlaySoundEffect;

    private bool _shootable;

    private void Start()
    {
        _shootable = true;
    }

    public override void Trigger()
    {
        if (!_crab.IsHidden)
        {
            // Stopping any running Reset by name restarts the stun window from this hit.
            StopCoroutine("Reset");
            _shootable = false;
            StartCoroutine("Reset");
            _crab.DoHide(_overrideHideForAtLeastBeats, !_dontPlaySoundEffect);
        }
        else if (_shootable)
        {
            _shootable = false;
            StartCoroutine("Reset");
            _crab.DoHide(_overrideHideForAtLeastBeats, !_dontPlaySoundEffect);
        }
    }

    /// <summary>
    /// Started by name through StartCoroutine, so the method name must match the strings above.
    /// </summary>
    IEnumerator Reset()
    {
        yield return new WaitForSeconds(_stunTime);

        _shootable = true;
    }
}
