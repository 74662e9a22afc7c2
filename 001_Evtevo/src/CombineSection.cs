using UnityEngine;
using System.Timers;
//This is very very important for using it within the editor mode


[ExecuteInEditMode]
public class CombineSection : MonoBehaviour
{
	/// <summary>
	/// not really used anymore
	/// </summary>
	public Shader shader;

    /// <summary>
    /// Hidden from the Inspector but still serialized, so this state is saved with the scene.
    /// </summary>
    [HideInInspector]
    public Material material;
	
    [HideInInspector]
    public Mesh[] meshes;

    [HideInInspector]
    public bool combined = false;

    [HideInInspector]
    public MeshRenderer[] meshRenderers;
}
