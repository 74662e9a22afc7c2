/*
 * Serializable pair naming a shader and the shader to use in its place.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteLODShaderReplacement
{
    public Shader ShaderToReplace;
    public Shader ShaderToUseInstead;
}
