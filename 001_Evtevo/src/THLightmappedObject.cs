using UnityEngine;

/// <summary>
/// THLightmap will configure other materials from the scene to use lightmaps. This components stores a scenes geometry, and lightmapping id's to help create new materials and geometry groups for lightmapping. Once lightmapping has occured, a THLightmap script will control the renderering based on the existance of a lightmap.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class THLightmappedObject : MonoBehaviour, ILightmappable
{
    [SerializeField][HideInInspector]
    private THLightmap _lightmap;

    [HideInInspector]
    [SerializeField]
    private int _lightmapId;

    [SerializeField][HideInInspector]
    private int _lightmapObjectId;

    [SerializeField][HideInInspector]
    private Shader _lightmapShader;

    [HideInInspector][SerializeField]
    private Material _material;

    [SerializeField][HideInInspector]
    private Mesh _mesh;

    [HideInInspector][SerializeField]
    private MeshFilter _meshFilter;

    [SerializeField]
    private bool _isOpaque = true;


    /// <summary>
    /// The lightmap reference is looked up again by id, and the id is dropped to 0 if no area holds
    /// that lightmap any more.
    /// </summary>
    public void OnEnable()
    {
        // If a scene was saved with the lightmap for this object active, re-apply it.
        if (_lightmapId > 0 && _lightmap == null){
            _lightmap = THLightmapSceneData.Instance.GetLightmapForId(_lightmapId);
            if (_lightmap == null)
                _lightmapId = 0;
        }

        // Ensure the THLightmap has a reference to the THLightmappedObject
        if (_lightmap != null){
            // Re-registers this object with the lightmap under its object id.
            _lightmap.SetObjectReferenceForId(this, _lightmapObjectId);
        }
    }


    /// <summary>
    /// Switches between the lightmapped state (mesh copy with uv2, lightmap material) and the
    /// backed-up mesh and material.
    /// </summary>
    public void OnChanged()
    {
        // Apply lightmapping
        if (_lightmap != null && _lightmap.LightmapTexture != null){
            if (_meshFilter.sharedMesh == null || _meshFilter.sharedMesh == _mesh)
                _meshFilter.sharedMesh = CreateMeshInstance();
            SetLightmapUVs(_meshFilter, _lightmap.ScreenRect);
            renderer.material = _lightmap.GetMainMaterialForShaderAndTexture(this, _lightmapShader, (Texture2D)_material.mainTexture);
        }else{     // No lightmap, apply old things back
            // Only the mesh copy is destroyed; the backed-up original is never destroyed here.
            if (_meshFilter.sharedMesh != _mesh)
                DestroyImmediate(_meshFilter.sharedMesh);
            _meshFilter.sharedMesh = _mesh;
            renderer.sharedMaterial = _material;
        }
    }


    /// <summary>
    /// Projects world X/Z onto the lightmap rect, e.g. x=15 in a rect with x1=10, width=20 gives
    /// u=0.25; only position is added, so rotation and scale are ignored.
    /// </summary>
    public static void SetLightmapUVs(MeshFilter meshFilter, THRect screenRect)
    {
        if (meshFilter == null || meshFilter.sharedMesh == null || screenRect == null)
            return;

        var mesh    = meshFilter.sharedMesh;
        // Each mesh.vertices read returns a new array, so it is read into a list once and reused.
        var lmArray = new Vector2[mesh.vertices.Length];

        var vertexCoords = new System.Collections.Generic.List<Vector3>(mesh.vertices);

        for (int i = 0; i < vertexCoords.Count; i++)
        {
            vertexCoords[i] = vertexCoords[i] + meshFilter.transform.position;
            // Normalize adjusted coordinates against the mapping area
            var normalizedX = (vertexCoords[i].x - screenRect.x1) / screenRect.width;
            var normalizedY = (vertexCoords[i].z - screenRect.y1) / screenRect.height;
            lmArray[i]      = new Vector2(normalizedX, normalizedY);
        }

        mesh.uv2    = lmArray;
    }


    #region ILightmappable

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
        return new[] {(Texture2D) _material.mainTexture};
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
    /// Main shader applies only to non-opaque objects, the sub shader only to opaque ones;
    /// forceOverride is not used.
    /// </summary>
    public void SetLightmapMainShader(Shader shader, bool forceOverride)
    {
        // Only override shaders when isOpaque is false
        if (!_isOpaque)
            _lightmapShader     = shader;
    }

    public void SetLightmapSubShader(Shader shader, bool forceOverride)
    {
        // Only override shaders when isOpaque is true
        if (_isOpaque)
            _lightmapShader     = shader;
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
        _lightmap           = lightmap;

        // Set temp backup materials and gameobject
        if (_material == null)
            _material       = renderer.sharedMaterial;

        if (_meshFilter == null)
            _meshFilter     = GetComponent<MeshFilter>();
        
        if (_mesh == null)
            _mesh           = _meshFilter.sharedMesh;

        // Create new mesh
        _meshFilter.sharedMesh = CreateMeshInstance();

        // Refresh, so that lightmaps are applied.
        OnChanged();
    }

    // Lightmap has finished baking
    public void OnLightmapUpdated(THLightmap lightmap)
    {
        if (_lightmap == null || lightmap.ScreenRect == null)
            return;
        OnChanged();
    }

    public void OnLightmapRemoved(THLightmap lightmap)
    {
        _lightmap = null;
        OnChanged();
    }

    #endregion


    /// <summary>
    /// The copy keeps the original mesh untouched, since uv2 is written onto the copy.
    /// </summary>
    private Mesh CreateMeshInstance()
    {
        var mesh            = new Mesh();
        UpdateMeshInstance(mesh);
        return mesh;
    }

    private void UpdateMeshInstance(Mesh mesh)
    {
        mesh.Clear();
        mesh.name           = _mesh.name + " (Instance)";
        mesh.vertices       = _mesh.vertices;
        mesh.subMeshCount   = _mesh.subMeshCount;
        // Only submeshes 0 and 1 are copied; any further submesh has no triangles.
        mesh.SetTriangles(_mesh.GetTriangles(0),0);
        if (_mesh.subMeshCount > 1)
            mesh.SetTriangles(_mesh.GetTriangles(1),1);
        mesh.uv             = _mesh.uv;
        mesh.normals        = _mesh.normals;
        mesh.colors         = _mesh.colors;
    }
}
