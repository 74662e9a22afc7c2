/*
 * Trigger action that adds or removes one NavMesh layer bit from the marines' walkable mask. It
 * does this through each configured group manager, naming the layer by _gateNavmeshLayerName.
 */
using System;
using Evtevo.TriggerSystem;
using UnitySteer.Behaviors;
using UnityEngine;

public class MarineChangeWalkableMask : Evtevo.TriggerSystem.Action
{
    private enum Mode
    {
        Add,
        Remove
    }

    [SerializeField]
    private Mode _mode = Mode.Add;

    [SerializeField]
    private MarineGroupManager[] _groupManagers;

    private int _bitLayer;
    [SerializeField]
    private string _gateNavmeshLayerName = "";

    void Start()
    {
        // The name is resolved once at Start. Changing it later has no effect on _bitLayer.
        var navmeshLayer = NavMesh.GetNavMeshLayerFromName(_gateNavmeshLayerName);

        if (navmeshLayer == -1)
        {
            Debug.LogError("Wrong NavMesh Layer Name for Gate", gameObject);
        }

        // Converts the layer index to a mask bit, for example layer 3 gives 8. An index of -1
        // gives 1 << 31, because C# uses only the low five bits of the shift count.
        _bitLayer = 1 << navmeshLayer;
    }

    public override void Trigger()
    {
        if (_groupManagers != null)
        {
            bool newValue;
            // Add passes true to the group managers and Remove passes false.
            if (_mode == Mode.Add)
            {
                newValue = true;
            }
            else
            {
                newValue = false;
            }

            foreach (var gm in _groupManagers)
            {
                // Null entries in the array are skipped.
                if (gm != null)
                {
                    gm.WalkableMaskChanged(newValue, _bitLayer, this.gameObject);
                }
            }
        }
    }
}
