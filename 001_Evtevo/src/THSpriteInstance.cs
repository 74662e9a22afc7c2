/*
 * One serialized variant of a THSpriteBase, identified by an id plus a LOD level, with its own
 * mesh, render, texture and mesh settings. Its mesh is rebuilt through THMesh.Create from the
 * base's polygon when it is constructed and whenever the base reports an update. Changes are
 * announced through the SpriteInstanceUpdated action. SetMeshRenderer picks one material per
 * submesh from a lightmap, the base's atlas materials or the base's own materials, in that order
 * of preference. UpdateLODSettings adjusts this instance's settings from the LOD entry for its
 * level, using the LOD-0 instance with the same id as the reference.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class THSpriteInstance
{
    [SerializeField]
    private int _id;

    /// <summary>
    /// Stays at its default 0 unless SetLODForId changes it. Level 0 marks the reference instance
    /// used by UpdateLODSettings.
    /// </summary>
    [SerializeField]
    private int _lodId;

    [SerializeField]
    private Mesh _mesh;

    [SerializeField]
    private THMeshSettings _meshSettings;

    [SerializeField]
    private string _name;
    
    /// <summary>
    /// Set when the mesh needs rebuilding. UpdateMesh clears it when it runs.
    /// </summary>
    [SerializeField]
    private bool _recalculateMesh;

    [SerializeField]
    private THRenderSettings _renderSettings;

    /// <summary>
    /// Back-reference to the owning base, whose polygon, textures, atlas and materials this
    /// instance reads.
    /// </summary>
    [SerializeField]
    private THSpriteBase _spriteBase;
    
    [SerializeField]
    private THTextureSettings _textureSettings;

    #region Public Functions and callbacks

    /// <summary>
    /// Raised by OnSpriteInstanceUpdated. It stays null until something subscribes, in which case
    /// nothing is invoked.
    /// </summary>
    public Action SpriteInstanceUpdated;

    /// <summary>
    /// Fields are assigned before UpdateMesh(true) because the mesh build reads _meshSettings and
    /// the base's polygon.
    /// </summary>
    public THSpriteInstance(THSpriteBase spriteBase, string name, Mesh mesh, THRenderSettings renderSettings, THTextureSettings textureSettings, THMeshSettings meshSettings, int id)
    {
        _spriteBase = spriteBase;
        _id = id;
        _name = name;
        _mesh = mesh;
        _renderSettings = renderSettings;
        _textureSettings = textureSettings;
        _meshSettings = meshSettings;
        UpdateMesh(true);
    }

    public int Id
    {
        get { return _id; }
    }

    public int LodId
    {
        get { return _lodId; }
    }

    /// <summary>
    /// Reassigns both keys that GetSpriteById on the base matches against.
    /// </summary>
    public void SetLODForId(int id, int lodId)
    {
        _id = id;
        _lodId = lodId;
    }

    public Mesh Mesh
    {
        get { return  _mesh; }
    }

    public THMeshSettings MeshSettings
    {
        get { return _meshSettings; }
    }

    public string Name
    {
        get { return _name; }
    }

    public bool RecalculateMesh
    {
        get { return _recalculateMesh; }
        set { _recalculateMesh = value; }
    }

    public THRenderSettings RenderSettings
    {
        get { return  _renderSettings; }
    }

    public THSpriteBase SpriteBase
    {
        get { return _spriteBase; }
    }

    public THTextureSettings TextureSettings
    {
        get { return _textureSettings; }
    }

    /// <summary>
    /// Uses the atlas texture when the base has an atlas and this instance opts into it. Otherwise
    /// it uses the base texture.
    /// </summary>
    public Texture2D ActiveTexture
    {
        get
        {
            return _spriteBase.SpriteAtlas != null && _textureSettings.UseAtlas
                       ? _spriteBase.SpriteAtlas.Texture
                       : _spriteBase.BaseTexture.Texture;
        }
    }

    /// <summary>
    /// With updateAll false the new values are stored silently, and subscribers are not told.
    /// </summary>
    public void UpdateSpriteInstance(string name, Mesh mesh, THRenderSettings renderSettings, THTextureSettings textureSettings, THMeshSettings meshSettings, bool updateAll = true)
    {
        _name = name;
        _mesh = mesh;
        _renderSettings = renderSettings;
        _textureSettings = textureSettings;
        _meshSettings = meshSettings;
        if (updateAll)
        {
            OnSpriteInstanceUpdated();
        }
    }

    /// <summary>
    /// Forcing only sets the recalculation flag. The mesh itself is not rebuilt here.
    /// </summary>
    public void OnSpriteInstanceUpdated(bool forceMeshUpdate = false)
    {
        if (forceMeshUpdate)
        {
            _recalculateMesh = true;
        }
        if (SpriteInstanceUpdated != null)
        {
            SpriteInstanceUpdated();
        }
    }

    /// <summary>
    /// Rebuilds unconditionally before notifying, so subscribers see the new mesh.
    /// </summary>
    public void OnSpriteBaseUpdated()
    {
        UpdateMesh(true);
        OnSpriteInstanceUpdated();
    }

    public void SetMeshFilter(THSpriteInstanceRenderer spriteInstanceRenderer)
    {
    }

    /// <summary>
    /// Builds one material for a single-submesh mesh and two otherwise. A slot stays null when the
    /// base has no material for that shader.
    /// </summary>
    public void SetMeshRenderer(THSpriteInstanceRenderer spriteInstanceRenderer)
    {
        if (Mesh == null)
        {
            Debug.LogError("Mesh = null!", spriteInstanceRenderer.gameObject);
        }

        var meshRenderer = spriteInstanceRenderer.gameObject.GetComponent<MeshRenderer>();
        meshRenderer.castShadows = RenderSettings.CastShadows;
        meshRenderer.receiveShadows = RenderSettings.ReceiveShadows;
        // The lightmap path needs a lightmap object, its texture and UseLightmap all set.
        // Otherwise it falls back to atlas materials, then to the base's own materials.
        if (spriteInstanceRenderer.Lightmap != null &&
            spriteInstanceRenderer.Lightmap.LightmapTexture != null &&
            spriteInstanceRenderer.UseLightmap)
        {
            var lightmap = spriteInstanceRenderer.Lightmap;
            meshRenderer.sharedMaterials = Mesh.subMeshCount == 1
                                               ? new[]
                                                     {lightmap.GetMainMaterialForShaderAndTexture(spriteInstanceRenderer, spriteInstanceRenderer.LightmapMainShader, ActiveTexture)}
                                               : new[]
                                                     {
                                                         lightmap.GetMainMaterialForShaderAndTexture(spriteInstanceRenderer, spriteInstanceRenderer.LightmapMainShader, ActiveTexture),
                                                         lightmap.GetSubMaterialForShaderAndTexture(spriteInstanceRenderer, spriteInstanceRenderer.LightmapSubShader, ActiveTexture)
                                                     };
        }
        else if (_spriteBase.SpriteAtlas != null && TextureSettings.UseAtlas)
        {
            meshRenderer.sharedMaterials = Mesh.subMeshCount == 1
                                               ? new[] {_spriteBase.GetAtlasMaterialForShader(_renderSettings.MainShader)}
                                               : new[]
                                                     {
                                                         _spriteBase.GetAtlasMaterialForShader(_renderSettings.MainShader),
                                                         _spriteBase.GetAtlasMaterialForShader(_renderSettings.SubShader)
                                                     };
        }
        else
        {
            meshRenderer.sharedMaterials = Mesh.subMeshCount == 1
                                               ? new[] { _spriteBase.GetMaterialForShader(_renderSettings.MainShader) }
                                               : new[]
                                                     {
                                                         _spriteBase.GetMaterialForShader(_renderSettings.MainShader),
                                                         _spriteBase.GetMaterialForShader(_renderSettings.SubShader)
                                                     };
        }
    }

    /// <summary>
    /// The base texture always comes first. The atlas texture is added second only when an atlas
    /// with a texture exists.
    /// </summary>
    public Texture2D[] GetMainTextures()
    {
        if (_spriteBase.SpriteAtlas != null && _spriteBase.SpriteAtlas.Texture != null)
        {
            return new[] { _spriteBase.BaseTexture.Texture, _spriteBase.SpriteAtlas.Texture };
        }
        return new[] { _spriteBase.BaseTexture.Texture };
    }
    #endregion Public Functions and callbacks

    #region Private Functions and callbacks

    /// <summary>
    /// Without force, it runs only when RecalculateMesh is set.
    /// </summary>
    private void UpdateMesh(bool forceUpdate = false)
    {
        if (!RecalculateMesh && !forceUpdate)
        {
            return;
        }
        RecalculateMesh = false;

        // The polygon belongs to the base and is shared by all its instances, so the precision of
        // the most recently rebuilt instance is left on it. SetDirty makes the next mesh build
        // recompute from that precision.
        _spriteBase.Polygon.Precision = _meshSettings.MeshPrecision;
        _spriteBase.Polygon.SetDirty();
        _mesh = THMesh.Create(Mesh, this);
    }

    private Mesh CreateMeshInstance()
    {
        var mesh = new Mesh();
        UpdateMeshInstance(mesh);
        return mesh;
    }

    /// <summary>
    /// Clears the target first, then copies vertices, uv, normals, colors and the triangles of
    /// submeshes 0 and 1 from the current mesh.
    /// </summary>
    private void UpdateMeshInstance(Mesh mesh)
    {
        mesh.Clear();
        mesh.name = Mesh.name + " (Instance)";
        mesh.vertices = Mesh.vertices;
        mesh.subMeshCount = Mesh.subMeshCount;
        mesh.SetTriangles(Mesh.GetTriangles(0), 0);
        if (Mesh.subMeshCount > 1)
        {
            mesh.SetTriangles(Mesh.GetTriangles(1), 1);
        }
        mesh.uv = Mesh.uv;
        mesh.normals = Mesh.normals;
        mesh.colors = Mesh.colors;
    }

    #endregion Private Functions and callbacks

    /// <summary>
    /// Updates the LOD settings.
    /// </summary>
    /// <returns>True if the settings has changed or False if curent LOD settings already set.</returns>
    public bool UpdateLODSettings()
    {
        // defaultSprite is the sibling with the same id at LOD 0, whose settings act as the
        // baseline.
        var isChanged = false;
        var spriteLOD = SpriteSettings.Instance.GetLODForId(_lodId);
        var defaultSprite = _spriteBase.SpriteInastances.FirstOrDefault(s => s.Id == _id && s.LodId == 0);

        if (spriteLOD == null)
        {
            return false;
        }

        // The atlas is switched on only when the base's atlas has a texture. Switching it off is
        // always allowed.
        if (_textureSettings.UseAtlas != spriteLOD.UseAtlas)
        {
            if (spriteLOD.UseAtlas)
            {
                if (_spriteBase.SpriteAtlas != null && _spriteBase.SpriteAtlas.Texture != null)
                {
                    isChanged = true;
                    _textureSettings.UseAtlas = true;
                }
            }
            else
            {
                isChanged = true;
                _textureSettings.UseAtlas = false;
            }
        }
        // Precission setting change
        if ((_meshSettings.MeshPrecision != spriteLOD.Precision && spriteLOD.Precision >= 0)
            || _meshSettings.MeshPrecision != defaultSprite.MeshSettings.MeshPrecision)
        {
            isChanged = true;
            _meshSettings.MeshPrecision = spriteLOD.Precision >= 0 && spriteLOD.Precision < defaultSprite.MeshSettings.MeshPrecision
                                            ? spriteLOD.Precision
                                            : defaultSprite.MeshSettings.MeshPrecision;
        }

        if (_meshSettings.UsePlane != spriteLOD.UsePlane)
        {
            isChanged = true;
            _meshSettings.UsePlane = spriteLOD.UsePlane;
        }

        // A submesh is enabled only when the base polygon has an opaque part and the main and sub
        // shaders differ.
        if (_meshSettings.UseSubMesh != spriteLOD.UseSubmesh)
        {
            if (spriteLOD.UseSubmesh)
            {
                if (_spriteBase.HasSubmesh() &&
                    !Equals(_renderSettings.MainShader, _renderSettings.SubShader))
                {
                    isChanged = true;
                    _meshSettings.UseSubMesh = true;
                }
            }
            else
            {
                isChanged = true;
                _meshSettings.UseSubMesh = false;
            }
        }

        // Replacement matches the LOD-0 instance's shaders, not this instance's current ones, so
        // the swaps do not chain across repeated calls.
        foreach (var shader in spriteLOD.ShaderReplacement)
        {
            if (Equals(defaultSprite.RenderSettings.MainShader, shader.ShaderToReplace)
                && !Equals(_renderSettings.MainShader, shader.ShaderToUseInstead))
            {
                isChanged = true;
                _renderSettings.MainShader = shader.ShaderToUseInstead;
            }
            if (Equals(defaultSprite.RenderSettings.SubShader, shader.ShaderToReplace)
                && !Equals(_renderSettings.SubShader, shader.ShaderToUseInstead))
            {
                isChanged = true;
                _renderSettings.SubShader = shader.ShaderToUseInstead;
            }
        }
        return isChanged;
    }
}
