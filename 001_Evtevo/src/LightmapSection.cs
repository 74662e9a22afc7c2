/*
 * Holds a section's lightmap, shader and colour override plus its baked renderers, meshes and
 * materials; no behaviour.
 */
using UnityEngine;

public class LightmapSection : MonoBehaviour
{
    public Texture2D lightmap;

    public Shader shader;

    public Color color = Color.gray;

    public bool overrideColors = false;

    [HideInInspector]
    public bool baked = false;

    [HideInInspector]
    public MeshRenderer[] meshRenderers;

    [HideInInspector]
    public Mesh[] meshes;

    [HideInInspector]
    public Material[] materials;
}
