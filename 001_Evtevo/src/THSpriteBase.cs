/*
 * Holds a sprite's shared source data (a base texture, a trimmed atlas-region texture, alpha and
 * opaque thresholds, a polygon, per-shader materials and an optional atlas) together with the
 * THSpriteInstance variants built from it. OnSpriteBaseCreatedOrUpdated stores new texture and
 * polygon data. If instances already exist, it then points every material at the base texture and
 * makes each instance rebuild its mesh. Atlas changes go through OnAtlasUpdated and
 * OnAtlasRemoved, which flag atlas-using instances for mesh recalculation and notify every
 * instance. AddSpriteInstance appends instances and gives each one the next value of a serialized
 * counter as its id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class THSpriteBase : THAsset
{
    [SerializeField]
    private float _alphaThreshold;

    [SerializeField]
    private THSpriteTexture _atlasTexture;

    [SerializeField]
    private THSpriteTexture _baseTexture;

    [SerializeField]
    private Material[] _materials;

    [SerializeField]
    private float _opaqueThreshold;

    [SerializeField]
    private THPolygon _polygon;

    [SerializeField]
    private Shader[] _shaders;

    [SerializeField]
    private THSpriteAtlas _spriteAtlas;

    [SerializeField]
    private THSpriteInstance[] _spriteInastances;

    /// <summary>
    /// Counter for instance ids. AddSpriteInstance post-increments it, so the first instance gets
    /// 0, the next 1, and so on.
    /// </summary>
    [SerializeField]
    private int _uniqueId;

    public float AlphaThreshold
    {
        get { return _alphaThreshold; }
    }

    public THSpriteTexture AtlasTexture
    {
        get { return _atlasTexture; }
        set { _atlasTexture = value; }
    }

    public THSpriteTexture BaseTexture
    {
        get { return _baseTexture; }
        set { _baseTexture = value; }
    }

    public float OpaqueThreshold
    {
        get { return _opaqueThreshold; }
    }

    public THPolygon Polygon
    {
        get { return _polygon; }
    }

    public THSpriteAtlas SpriteAtlas
    {
        get { return _spriteAtlas; }
        set { _spriteAtlas = value; }
    }

    public THSpriteInstance[] SpriteInastances
    {
        get { return _spriteInastances; }
        set { _spriteInastances = value; }
    }

    public Material[] Materials
    {
        get { return _materials; }
        set { _materials = value; }
    }

    public bool HasValidPolygon()
    {
        return Polygon != null && Polygon.IsValid;
    }

    public bool HasSubmesh()
    {
        return Polygon != null && Polygon.IsOpaqueAvailable;
    }

    public void SetBaseTexture(Texture2D texture)
    {
        BaseTexture = new THSpriteTexture(texture);
    }

    public void SetAtlasTexture(Texture2D texture, THRect textureRect)
    {
        AtlasTexture = new THSpriteTexture(texture, textureRect);
    }

    /// <summary>
    /// Copies the current array into a list, appends the new instance and stores a fresh array. The
    /// THSpriteInstance constructor builds its mesh immediately from Polygon, so the polygon must
    /// already be set.
    /// </summary>
    public THSpriteInstance AddSpriteInstance(string instanceName, Mesh mesh, THRenderSettings renderSettings, THTextureSettings textureSettings, THMeshSettings meshSettings)
    {
        if (SpriteInastances == null)
        {
            _spriteInastances = new THSpriteInstance[0];
        }
        var newInstance = new THSpriteInstance(this, instanceName, mesh, renderSettings, textureSettings, meshSettings, _uniqueId++);
        var instances = new List<THSpriteInstance>(SpriteInastances) { newInstance };
        _spriteInastances = instances.ToArray();
        return newInstance;
    }

    /// <summary>
    /// Does nothing when no atlas is assigned. Otherwise it clears the atlas, marks the instances
    /// that use the atlas for mesh recalculation, and raises the update callback on every instance.
    /// </summary>
    public void OnAtlasRemoved()
    {
        if (_spriteAtlas == null)
        {
            return;
        }
        _spriteAtlas = null;
        foreach (var sprite in _spriteInastances)
        {
            if (sprite.TextureSettings.UseAtlas)
            {
                sprite.RecalculateMesh = true;
            }
            sprite.OnSpriteInstanceUpdated();
        }
    }

    /// <summary>
    /// Same flow as OnAtlasRemoved, but it stores the given atlas and has no early return.
    /// </summary>
    public void OnAtlasUpdated(THSpriteAtlas spriteAtlas)
    {
        _spriteAtlas = spriteAtlas;
        foreach (var sprite in _spriteInastances)
        {
            if (sprite.TextureSettings.UseAtlas)
            {
                sprite.RecalculateMesh = true;
            }
            sprite.OnSpriteInstanceUpdated();
        }
    }

    /// <summary>
    /// Textures, thresholds and polygon are stored before any instance is notified, because
    /// instance mesh rebuilding reads Polygon and OnSpriteBaseUpdated reads BaseTexture. With a
    /// null or empty instance array it takes the created path, which does nothing.
    /// </summary>
    public void OnSpriteBaseCreatedOrUpdated(Texture2D baseTexture, THPolygon polygon, THTexture thTexture)
    {
        SetBaseTexture(baseTexture);
        SetAtlasTexture(thTexture.TrimmedTexture, thTexture.TextureRect);

        _alphaThreshold = thTexture.AlphaThreshold;
        _opaqueThreshold = thTexture.OpaqueThreshold;
        _polygon = polygon;

        if (_spriteInastances == null || _spriteInastances.Length == 0)
        {
            OnSpriteBaseCreated();
        }
        else
        {
            OnSpriteBaseUpdated();
        }
    }

    /// <summary>
    /// Matches on both id and LOD level. If nothing matches, it falls back to the first instance.
    /// </summary>
    public THSpriteInstance GetSpriteById(int id, int lodId, bool canUpdate = false)
    {
        var foundSprite = _spriteInastances.FirstOrDefault(s => s.Id == id && s.LodId == lodId);
        return foundSprite ?? GetDefaultSprite();
    }

    /// <summary>
    /// Indexes the array directly, so an empty array throws IndexOutOfRangeException and a null one
    /// throws NullReferenceException.
    /// </summary>
    public THSpriteInstance GetDefaultSprite()
    {
        return _spriteInastances[0];
    }

    /// <summary>
    /// A null or empty name counts as already existing. Otherwise each stored name, as stored, is
    /// compared with Equals against the lower-cased argument.
    /// </summary>
    public bool DoesNameAlreadyExist(string nameToCheck)
    {
        if (nameToCheck == null || nameToCheck.Equals(string.Empty))
        {
            return true;
        }
        if (_spriteInastances == null || _spriteInastances.Length == 0)
        {
            return false;
        }
        foreach (var instance in _spriteInastances)
        {
            if (instance.Name.Equals(nameToCheck.ToLowerInvariant()))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAtlasAvailable()
    {
        return _spriteAtlas != null && _spriteAtlas.Texture != null;
    }

    /// <summary>
    /// Collects distinct shaders in first-seen order. Sub shaders are added only when the polygon
    /// reports an opaque part.
    /// </summary>
    public Shader[] GetUsedShaders()
    {
        var shaders = new List<Shader>();
        foreach (var instance in _spriteInastances)
        {
            if (!shaders.Contains(instance.RenderSettings.MainShader))
            {
                shaders.Add(instance.RenderSettings.MainShader);
            }

            if (_polygon.IsOpaqueAvailable && !shaders.Contains(instance.RenderSettings.SubShader))
            {
                shaders.Add(instance.RenderSettings.SubShader);
            }
        }
        return shaders.ToArray();
    }

    public Material GetAtlasMaterialForShader(Shader shader)
    {
        if (_spriteAtlas == null || shader == null)
        {
            return null;
        }
        return _spriteAtlas.GetMaterialForShader(shader);
    }

    /// <summary>
    /// Returns the first material whose shader is the same reference as the given one, or null when
    /// none matches.
    /// </summary>
    public Material GetMaterialForShader(Shader shader)
    {
        if (shader == null || Materials == null || Materials.Length == 0)
        {
            return null;
        }
        return Materials.FirstOrDefault(material => material != null && material.shader != null && material.shader == shader);
    }

    /// <summary>
    /// Keeps at most one material per shader. It returns false for a null material or shader, and
    /// for a shader that already has a material.
    /// </summary>
    public bool AddMaterial(Material material)
    {
        if (material == null || material.shader == null)
        {
            return false;
        }
        if (Materials == null)
        {
            _materials = new Material[0];
        }
        if (GetMaterialForShader(material.shader) != null)
        {
            return false;
        }
        _materials = new List<Material>(Materials) { material }.ToArray();
        return true;
    }

    /// <summary>
    /// Points each stored material at the current base texture, then has every instance rebuild its
    /// mesh and raise its update callback.
    /// </summary>
    private void OnSpriteBaseUpdated()
    {
        if (Materials != null)
        {
            foreach (var material in Materials)
            {
                material.mainTexture = BaseTexture.Texture;
            }
        }
        foreach (var instance in _spriteInastances)
        {
            instance.OnSpriteBaseUpdated();
        }
    }

    private void OnSpriteBaseCreated()
    {
    }

    /// <summary>
    /// Reference comparison against each instance's current mesh.
    /// </summary>
    public bool IsMeshAsset(Mesh mesh)
    {
        return _spriteInastances.Any(spriteInstance => spriteInstance.Mesh == mesh);
    }

    public override string GetDataSubFolder()
    {
        return "Sprites";
    }
}
