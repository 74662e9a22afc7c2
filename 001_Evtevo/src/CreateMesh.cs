/*
 * Puts a mesh on a MeshFilter and MeshRenderer pair and lets a lightmap system set its material
 * and second UV set through the ILightmappable callbacks. SetMesh attaches the mesh and Material,
 * then calls OnChanged. OnChanged maps the vertices into the lightmap's screen rectangle and swaps
 * in a lightmap material, or, with no lightmap, resets the UVs and restores the plain Material.
 * The serialized lightmap id and object id let OnEnable find the lightmap again and register this
 * object with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateMesh : MonoBehaviour, ILightmappable
{
    
    // data for lightmapping
    [HideInInspector] [SerializeField]
    private Shader _lightmapShader;
    [HideInInspector] [SerializeField]
    private THLightmap _lightmap;
    [HideInInspector] [SerializeField]
    private int _lightmapId;
    [HideInInspector] [SerializeField]
    private int _lightmapObjectId;
    
    public Material Material;
    
    [InspectorReadOnly]
    public Vector3[] Points;
    private MeshRenderer _meshRenderer;
    private MeshFilter _meshFilter;
    /// <summary>
    /// Decides which of the two shader setters may write _lightmapShader.
    /// </summary>
    [SerializeField] private bool _isOpaque = true;
    public float TextureScale = 1f;
    
    public void SetMesh(Mesh mesh)
    {
        // Reuses existing components and adds only missing ones, so calling this again does not
        // add duplicates.
        _meshFilter = GetComponent<MeshFilter>();
        if(_meshFilter == null)
            _meshFilter = gameObject.AddComponent<MeshFilter>();
        _meshFilter.mesh = mesh;
        _meshRenderer = GetComponent<MeshRenderer>();
        if(_meshRenderer == null)
            _meshRenderer = gameObject.AddComponent<MeshRenderer>();
        _meshRenderer.material = Material;
        
        // Must come after the filter is set: OnChanged writes UV2 through _meshFilter, and while
        // that is null the UV step is skipped.
        OnChanged();
    }
    
    /// <summary>
    /// Copies only the material and texture scale; mesh, points and lightmap data are left as they
    /// are.
    /// </summary>
    public void CopyFrom(CreateMesh from)
    {
        Material = from.Material;
        TextureScale = from.TextureScale;
    }
    
    public void OnEnable()
    {
        // With an id stored but no reference, looks the lightmap up in the scene data; an unknown
        // id is cleared to 0 so later enables skip the lookup.
        if(_lightmapId > 0 && _lightmap == null)
        {
            _lightmap = THLightmapSceneData.Instance.GetLightmapForId(_lightmapId);
            if(_lightmap == null)
            {
                _lightmapId = 0;
            }
        }
        if(_lightmap != null)
        {
            _lightmap.SetObjectReferenceForId(this, _lightmapObjectId);
        }
    }
    
    public void OnChanged()
    {
        // A lightmap without a texture is handled as if no lightmap were attached.
        if(_lightmap != null && _lightmap.LightmapTexture != null)
        {
            SetLightmapUVs(_meshFilter, _lightmap.ScreenRect);
            var materialToUse = _lightmap.GetMainMaterialForShaderAndTexture(this, _lightmapShader, (Texture2D)Material.mainTexture);
            renderer.material = materialToUse;
        }
        else
        {
            THMesh.ResetLightmapUVs(_meshFilter);
            renderer.material = Material;
        }
    }
    
    /// <summary>
    /// Writes UV2 so each vertex maps to its place inside screenRect on the XZ plane: u = (x - x1)
    /// / width, v = (z - y1) / height. Example: x1 = 0, width = 10, a vertex at local x = 2 on an
    /// object at x = 3 gives u = 0.5. Only the transform's position is added to the vertex, and the
    /// shared mesh is changed, so every user of that mesh gets this UV2.
    /// </summary>
    public static void SetLightmapUVs(MeshFilter meshFilter, THRect screenRect)
    {
        if(meshFilter == null || meshFilter.sharedMesh == null || screenRect == null)
            return;
        Mesh meshToChange = meshFilter.sharedMesh;
        Vector2[] newUV2 = new Vector2[meshToChange.vertices.Length];
        List<Vector3> worldPositions = new List<Vector3>(meshToChange.vertices);
        for(int idx = 0; idx < worldPositions.Count; ++idx)
        {
            worldPositions[idx] = worldPositions[idx] + meshFilter.transform.position;
            float x = (worldPositions[idx].x - screenRect.x1) / screenRect.width;
            float y = (worldPositions[idx].z - screenRect.y1) / screenRect.height;
            newUV2[idx] = new Vector2(x, y);
        }
        meshToChange.uv2 = newUV2;
    }
    
    #region ILightmappable members
    public Shader GetLightmapMainShader()
    {
        return _lightmapShader;
    }
    
    public Shader GetLightmapSubShader()
    {
        return null;
    }
    
    public Texture2D[] GetMainTextures()
    {
        return new Texture2D[]{(Texture2D)Material.mainTexture};
    }
    
    public Bounds GetBounds()
    {
        return renderer.bounds;
    }
    
    public THLightmap GetLightmap()
    {
        return _lightmap;
    }
    
    /// <summary>
    /// Both setters write the same field: the main shader is kept only for non-opaque meshes, the
    /// sub shader only for opaque ones; forceOverride is not read.
    /// </summary>
    public void SetLightmapMainShader(Shader shader, bool forceOverride)
    {
        if (!_isOpaque)
            _lightmapShader = shader;
    }
    
    public void SetLightmapSubShader(Shader shader, bool forceOverride)
    {
        if (_isOpaque)
            _lightmapShader = shader;
    }
    
    public void SetLightmapId(int id)
    {
        _lightmapId = id;
    }
    
    public void SetLightmapObjectId(int id)
    {
        _lightmapObjectId = id;
    }        
    
    public void OnLightmapAdded(THLightmap lightmap, bool enableLightmappingImmediate)
    {
        // enableLightmappingImmediate is not read; the new lightmap is applied at once.
        _lightmap = lightmap;
        OnChanged();
    }
    
    public void OnLightmapUpdated(THLightmap lightmap)
    {
        // Ignores updates while no lightmap is attached or when the new rect is null; the refresh
        // uses the stored _lightmap, not the argument.
        if(_lightmap == null || lightmap.ScreenRect == null)
            return;
        OnChanged();
    }
    
    public void OnLightmapRemoved(THLightmap lightmap)
    {
        _lightmap = null;
        OnChanged();
    }        
    #endregion    
}
