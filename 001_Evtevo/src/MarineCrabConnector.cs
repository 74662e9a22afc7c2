/*
 * Trigger action that toggles the Snail NavMesh layer bit in the marines' walkable mask. Hiding
 * the crab passes true to every group manager, and showing it passes false. Besides the trigger
 * path, the P and H keys call hide and show directly every frame.
 */
using System;
using Evtevo.TriggerSystem;
using UnitySteer.Behaviors;
using UnityEngine;

public class MarineCrabConnector : Evtevo.TriggerSystem.Action
{
    private enum CrabStateChange
    {
        CrabHide,
        CrabShow
    }

    [SerializeField]
    private CrabStateChange _stateChangeTo = CrabStateChange.CrabHide;

    [SerializeField]
    private MarineGroupManager[] _groupManagers;

    private int _bitLayer;
    [SerializeField]
    private string _crapNavmeshLayerName = "Snail";

    void Start()
    {
        // Looks up the layer by name once. An unknown name logs an error, and the shift still
        // runs, with -1 giving 1 << 31.
        int navmeshLayer = NavMesh.GetNavMeshLayerFromName(_crapNavmeshLayerName);

        if (navmeshLayer == -1)
        {
            Debug.LogError("Wrong NavMesh Layer Name for Crab", gameObject);
        }

        _bitLayer = 1 << navmeshLayer;
    }

    /// <summary>
    /// Keyboard shortcuts reach the same methods as Trigger, independent of the configured
    /// _stateChangeTo.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            CrapHide();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            CrapShow();
        }
    }

    /// <summary>
    /// The inspector setting decides whether a trigger hides or shows.
    /// </summary>
    public override void Trigger()
    {
        if (_stateChangeTo == CrabStateChange.CrabHide)
        {
            this.CrapHide();
        }
        else
        {
            this.CrapShow();
        }
    }

    /// <summary>
    /// Passes true with the crab layer bit to each group manager, unlike CrapShow, which passes
    /// false.
    /// </summary>
    public void CrapHide()
    {
        if (_groupManagers != null)
        {
            foreach (var gm in _groupManagers)
            {
                gm.WalkableMaskChanged(true, _bitLayer, this.gameObject);
            }
        }
    }

    /// <summary>
    /// Entries are used as stored, with no null skip here.
    /// </summary>
    public void CrapShow()
    {
        if (_groupManagers != null)
        {
            foreach (var gm in _groupManagers)
            {
                gm.WalkableMaskChanged(false, _bitLayer, this.gameObject);
            }
        }
    }
}
