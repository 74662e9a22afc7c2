/*
 * An empty trigger-system action that adds no members to its base class.
 */
using System;
using UnityEngine;

public class BeatpointDrop : Evtevo.TriggerSystem.Action
{
}
