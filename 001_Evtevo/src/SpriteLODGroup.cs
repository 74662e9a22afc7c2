/*
 * Serializable group of SpriteLOD entries, with a name, id and target platform value.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteLODGroup
{
    public int TargetPlatform;
    public string Name;
    public int Id;
    public SpriteLOD[] SpriteLODs;
}
