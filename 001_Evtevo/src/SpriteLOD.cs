/*
 * Serializable settings for one sprite LOD: a height band (fromY, toY], precision, mesh and atlas
 * flags, and shader swaps.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteLOD
{
    public string Name;
    public int Id;
    public float fromY;
    public float toY;
    public float Precision;
    public bool UsePlane; // also called QuadSprites
    public bool UseSubmesh;
    public bool UseAtlas;

    public SpriteLODShaderReplacement[] ShaderReplacement;
}
