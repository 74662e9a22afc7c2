/*
 * Reacts to highlighting by the ToggleTargetHighlight on its parent. It counts overlapping
 * highlight requests and fires the on and off triggers only at the first and the last. Grab and
 * release triggers pass along a chain through each parent's current target, and a shared list of
 * visited objects stops the chain from cycling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class TargetHighlightable : MonoBehaviour
{
    [SerializeField] private GameObject _onHighlightOn;
    [SerializeField] private GameObject _onHighlightOff;

    [SerializeField] private GameObject _onTargeterGrab;
    [SerializeField] private GameObject _onTargeterRelease;

    /// <summary>
    /// Counts outstanding Highlight(true) calls. Highlight(false) never takes it below zero.
    /// </summary>
    private int _isHighlightedCount;
    private ToggleTargetHighlight _targetHighlight;

    public bool IsHighlighted
    {
        get { return _isHighlightedCount > 0; }
    }

    void Start()
    {
        // Requires a parent that carries ToggleTargetHighlight, because TargeterRelease and
        // TargeterGrab read it.
        _targetHighlight = transform.parent.GetComponent<ToggleTargetHighlight>();
    }

    public void Highlight(bool highlight)
    {
        if(highlight)
        {
            _isHighlightedCount++;
            // For example, two Highlight(true) calls fire the on trigger once and leave the count
            // at 2, so two false calls are needed before the off trigger fires.
            if(_isHighlightedCount == 1)
            {
                _onHighlightOn.Trigger(this);
            }
        }
        else if(!highlight && IsHighlighted)
        {
            _isHighlightedCount--;
            if(_isHighlightedCount == 0)
            {
                _onHighlightOff.Trigger(this);

                // Reset
                TargeterRelease(new List<TargetHighlightable>());
            }
        }
    }

    public void TargeterRelease(List<TargetHighlightable> chain)
    {
        // Each object adds itself to the shared list, so targets that point back at each other end
        // the recursion instead of looping forever.
        if(chain.Contains(this))
            return;

        chain.Add(this);

        // Release fires only while the parent's highlighter is not activated.
        if(!_targetHighlight.IsActivated)
        {
            _onTargeterRelease.Trigger(this);
        }

        if(_targetHighlight.LastHighlightTarget != null)
        {
            _targetHighlight.LastHighlightTarget.TargeterRelease(chain);
        }
    }

    public void TargeterGrab(List<TargetHighlightable> chain)
    {
        if(chain.Contains(this))
            return;

        chain.Add(this);

        // Grab fires every time, whether or not the parent is activated.
        _onTargeterGrab.Trigger(this);

        if(_targetHighlight.LastHighlightTarget != null)
        {
            _targetHighlight.LastHighlightTarget.TargeterGrab(chain);
        }
    }
}
