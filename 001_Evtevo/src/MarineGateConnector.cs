/*
 * Trigger action that updates the marines' walkable mask for the Gate NavMesh layer. At the start
 * of opening it passes true to each group manager. When closing is finished it passes false. Null
 * group entries are skipped.
 */
using System;
using Evtevo.TriggerSystem;
using UnitySteer.Behaviors;
using UnityEngine;

public class MarineGateConnector : Evtevo.TriggerSystem.Action
{
    private enum GateStateChange
    {
        GateOpen,
        GateClose
    }

    [SerializeField]
    private GateStateChange _usage = GateStateChange.GateOpen;

    [SerializeField]
    private MarineGroupManager[] _groupManagers;


    private int _bitLayer;
    [SerializeField]
    private string _gateNavmeshLayerName = "Gate";

    void Start()
    {
        // Resolved once at Start. A missing layer name logs an error but still produces a bit
        // value.
        var navmeshLayer = NavMesh.GetNavMeshLayerFromName(_gateNavmeshLayerName);

        if (navmeshLayer == -1)
        {
            Debug.LogError("Wrong NavMesh Layer Name for Gate", gameObject);
        }

        // For example, layer index 4 yields mask 16.
        _bitLayer = 1 << navmeshLayer;
    }

	// Update is called once per frame
	void Update ()
	{
		
	}

    /// <summary>
    /// GateOpen runs the opening-start path, and any other setting runs the close-finished path.
    /// </summary>
    public override void Trigger()
    {
        if (_usage == GateStateChange.GateOpen)
        {
            GateOpenStart();
        }
        else
        {
            GateCloseFinished();
        }
    }

    /// <summary>
    /// Passes true with the gate bit, with this object as the caller.
    /// </summary>
    public void GateOpenStart()
    {
        if (_groupManagers != null)
        {
            foreach (var gm in _groupManagers)
            {
                if (gm != null)
                {
                    gm.WalkableMaskChanged(true, _bitLayer, this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Passes false with the gate bit, mirroring GateOpenStart.
    /// </summary>
    public void GateCloseFinished()
    {
        if (_groupManagers != null)
        {
            foreach (var gm in _groupManagers)
            {
                if (gm != null)
                {
                    gm.WalkableMaskChanged(false, _bitLayer, this.gameObject);
                }
            }
        }
    }
}
