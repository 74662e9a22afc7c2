using UnityEngine;

/// <summary>
/// Runs in edit mode so changes to a sprite update its mesh in the editor too.
/// </summary>
[ExecuteInEditMode]
public class THSpriteInstanceRenderer : MonoBehaviour, ILightmappable
{
    [SerializeField]
    private int _id = 0;

    [SerializeField, HideInInspector]
    private THSpriteBase _spriteBase = null;

    [SerializeField, HideInInspector]
    private THLightmap _lightmap = null;

    [HideInInspector, SerializeField]
    private Shader _lightmapMainShader = null;

    [HideInInspector, SerializeField]
    private Shader _lightmapSubShader = null;

    [SerializeField, HideInInspector]
    private bool _useLightmap = false;

    [SerializeField]
    private int _lightmapId = 0;

    [SerializeField]
    private int _lightmapObjectId = 0;

    [SerializeField]
    private int _lodId = 0;

    /// <summary>
    /// Static, so while any renderer is updating, the no-argument update of every renderer returns
    /// at once. This stops re-entry through SpriteInstanceUpdated.
    /// </summary>
    private static bool _locked = false;

    #region Properties
    // -----------------

    public int Id {
        get {
            return _id;
        }
    }

    public int LODId {
        get {
            return _lodId;
        }
    }

    /// <summary>
    /// Gets the sprite base this instance uses.
    /// </summary>
    public THSpriteBase SpriteBase {
        get {
            return _spriteBase;
        }
    }

    /// <summary>
    /// Gets the sprite instance that is referenced by the id for this instance.
    /// </summary>
    public THSpriteInstance SpriteInstance {
        get {
            // Can be null, for example when no sprite base is set.
            return _spriteBase == null ? null : _spriteBase.GetSpriteById(_id,_lodId,false);
        }
    }

    /// <summary>
    /// Gets as lightmap this instance is included in, null if none was set.
    /// </summary>
    public THLightmap Lightmap {
        get {
            return _lightmap;
        }
    }

    /// <summary>
    /// Gets the shader used when lightmapping is used.
    /// </summary>
    public Shader LightmapMainShader {
        get {
            return _lightmapMainShader;
        }
    }

    /// <summary>
    /// Gets the shader used when lightmapping is used with a submesh.
    /// </summary>
    public Shader LightmapSubShader {
        get {
            return _lightmapSubShader;
        }
    }

    /// <summary>
    /// Gets or sets wether this instance is using any lightmapping.
    /// THLightmap.Apply(bool, bool) needs to be called to take effekt.
    /// </summary>
    public bool UseLightmap {
        get {
            return _useLightmap;
        }
        set {
            _useLightmap = value;
        }
    }

    // -----------------
    #endregion
    public void OnEnable()
    {
        // Without a sprite base the update would destroy this object, so it is skipped here.
        if(_spriteBase == null)
            return;

        UpdateSpriteInstanceRenderer();
    }

    public void OnDestroy()
    {
        // Unsubscribing keeps the sprite instance from calling back into a destroyed renderer.
        if(SpriteBase == null || SpriteBase.GetSpriteById(_id,_lodId,false) == null)
            return;

        SpriteBase.GetSpriteById(_id,_lodId,false).SpriteInstanceUpdated -= UpdateSpriteInstanceRenderer;
    }

    /// <summary>
    /// Initializes the instance renderer with a sprite base for a given id.
    /// </summary>
    public void Init(THSpriteBase spriteBase, int id)
    {
        _spriteBase = spriteBase;
        _id         = id;

        // _lodId is left unchanged, and the first update runs through OnEnable.
        OnEnable();
    }

    /// <summary>
    /// Sets the sprite instance rendered and adds an update delegate.
    /// </summary>
    public void SetSpriteInstance(THSpriteInstance spriteInstance)
    {
        // Only instances of this renderer's own sprite base are accepted.
        if( spriteInstance == null ||
            spriteInstance.SpriteBase == null || 
            spriteInstance.SpriteBase != _spriteBase)
        {
            return;
        }

        if(_id == spriteInstance.Id && _lodId == spriteInstance.LodId){
            return;
        }

        // Detaches from the old instance before the ids change, since the lookup uses them.
        SpriteBase.GetSpriteById(_id,_lodId,true).SpriteInstanceUpdated -= UpdateSpriteInstanceRenderer;
        
        _id     = spriteInstance.Id;
        _lodId  = spriteInstance.LodId;
        UpdateSpriteInstanceRenderer();
        
        // Removing before adding keeps the handler from being subscribed twice.
        spriteInstance.SpriteInstanceUpdated -= UpdateSpriteInstanceRenderer;
        spriteInstance.SpriteInstanceUpdated += UpdateSpriteInstanceRenderer;
    }
    
    /// <summary>
    /// Updates the renderer from the referenced sprite instance and its lightmap.
    /// </summary>
    public void UpdateSpriteInstanceRenderer()
    {
        if(_spriteBase == null)
        {
            // A missing sprite base destroys the whole GameObject at once, in edit mode too.
            DestroyImmediate(gameObject);
            return;
        }

        if(_locked)
            return;
            
        // Must be reset at the end. If a call in between throws, every renderer keeps skipping
        // this update.
        _locked = true;
        
        THSpriteInstance oldSce = SpriteBase.GetSpriteById(_id,_lodId,false);
        if(oldSce != null)
            oldSce.SpriteInstanceUpdated -= UpdateSpriteInstanceRenderer;


        THSpriteInstance sce    = SpriteBase.GetSpriteById(_id,_lodId,true);
        // Ids are copied from the returned instance, so later lookups use it.
        _id     = sce.Id;
        _lodId  = sce.LodId;

        // With base "Tree" and sprite "Leaf" this gives "tree_leaf".
        this.name               = (SpriteBase.name+"_"+sce.Name).ToLowerInvariant();

        // Find the lightmap for Id
        // ------------------------
        if(_lightmapId>0 && _lightmap == null)
        {
            // An id with no matching lightmap in the scene is cleared to 0.
            _lightmap   = THLightmapSceneData.Instance.GetLightmapForId(_lightmapId);
            
            if(_lightmap == null)
                _lightmapId         = 0;
        }
        
        // Validate the lightmap and references
        // ------------------------------------
        if(_lightmap != null && _lightmap.GetLightmappedObject(this) == null)
        {
            _lightmap           = null;
            _lightmapId         = 0;
            _lightmapObjectId   = 0;
        }
        
        // Add reference to the lightmap object
        // ------------------------------------
        if(_lightmap != null)
            _lightmap.SetObjectReferenceForId(this, _lightmapObjectId);
        
        // Create the mesh and add filter/renderer
        // ---------------------------------------   
        SetMeshFilter();
        // The filter is set before the renderer, and each component is added if missing.
        SetMeshRenderer();

        sce.SpriteInstanceUpdated -= UpdateSpriteInstanceRenderer;
        sce.SpriteInstanceUpdated += UpdateSpriteInstanceRenderer;

        _locked                 = false;

    }

    /// <summary>
    /// A null argument leaves that setting as it is. This overload ignores the lock and does not
    /// resubscribe.
    /// </summary>
    public void UpdateSpriteInstanceRenderer( bool? useAtlas, 
                                              bool? useSubMesh,
                                              float? precision=null)
    {
        if(_spriteBase == null)
        {
            DestroyImmediate(gameObject);
            return;
        }


        THSpriteInstance sce    = SpriteBase.GetSpriteById(_id,_lodId,false);
        // Plane meshes are left untouched.
        if(sce == null || sce.MeshSettings.UsePlane)
        {
            return;
        }
        
        bool forceRecalc        = false;

        // Texture atlas
        // -------------
        if(useAtlas.HasValue && useAtlas.Value != sce.TextureSettings.UseAtlas)
        {
            if(useAtlas.Value)
            {
                // Turning the atlas on is ignored unless the sprite base has an atlas with a
                // texture.
                if( sce.SpriteBase.SpriteAtlas != null && 
                    sce.SpriteBase.SpriteAtlas.Texture != null)
                {
                    sce.TextureSettings.UseAtlas   = true;
                    forceRecalc                     = true;
                }
            }else{
                sce.TextureSettings.UseAtlas       = false;
                forceRecalc                         = true;
            }
        }
        
        
        // Sub meshes
        // ----------
        if(useSubMesh.HasValue && useSubMesh.Value != sce.MeshSettings.UseSubMesh)
        {
            if(useSubMesh.Value)
            {
                // A submesh is only turned on when the base has one and the main and sub shaders
                // differ.
                if( sce.SpriteBase.HasSubmesh() &&
                    sce.RenderSettings.MainShader != sce.RenderSettings.SubShader)
                {
                    sce.MeshSettings.UseSubMesh    = true; 
                    forceRecalc                         = true;
                }
            }else{
                sce.MeshSettings.UseSubMesh        = false;
                forceRecalc                             = true;
            }
        }
        
        // Precision
        // ---------
        if(precision.HasValue)
        {
            // Precision is clamped to 0..100 and only ever lowered. With 80 set, a request for 120
            // becomes 100 and is ignored, while 50 sets 50.
            float p     = Mathf.Clamp(precision.Value, 0, 100);
            if(sce.MeshSettings.MeshPrecision > p)
            {
                sce.MeshSettings.MeshPrecision = p;
                forceRecalc                         = true;
            }
        }
        
        if(forceRecalc)
        {
            sce.RecalculateMesh    = true;
        }

      
        SetMeshFilter();
        SetMeshRenderer();

    }

    /// <summary>
    /// Called when a lightmap has been applied to the scene and the referenced object is 
    /// contained inside it.
    /// </summary>
    public void OnLightmapAdded(THLightmap lightmap, bool enableLightmappingImmediate)
    {
        if(SpriteBase == null || lightmap == null)
            return;

        THSpriteInstance sce    = SpriteBase.GetSpriteById(_id,_lodId,false);
        if(sce == null)
            return;
            
        // The flag is set from the caller, so lightmapping may stay off after it is added.
        _useLightmap        = enableLightmappingImmediate;
        _lightmap           = lightmap;
        _lightmapId         = _lightmap.Id;

        // Generate a unique if none is set
        // --------------------------------
        if(_lightmapObjectId == 0)
        {
            // Assigned only when still 0, so an object keeps its id across later updates.
            _lightmapObjectId   = THLightmapSceneData.Instance.UniqueLightmapObjectId;
        }

        UpdateSpriteInstanceRenderer();
    }

    /// <summary>
    /// Called when a lightmap has been updated that references this object.
    /// </summary>
    public void OnLightmapUpdated(THLightmap lightmap)
    {
        UpdateSpriteInstanceRenderer();
    }

    /// <summary>
    /// Called when a lightmap has been removed that references this object.
    /// </summary>
    public void OnLightmapRemoved(THLightmap lightmap)
    {
        // The lightmap object id is kept, so a later add reuses it.
        _lightmap   = null;
        _lightmapId = 0;
        
        UpdateSpriteInstanceRenderer();
    }

    /// <summary>
    /// Assigns a shader used for the main mesh lightmapping pass. 
    /// Needs to take additional textures like LightmapInfo and Lightmap into account.
    /// </summary>
    /// <param name="shader">
    /// A <see cref="Shader"/>
    /// </param>
    /// <param name="forceOverride">
    /// A <see cref="System.Boolean"/>
    /// </param>
    public void SetLightmapMainShader(Shader shader, bool forceOverride)
    {
        // A null shader is ignored, and an existing shader is only replaced when forceOverride is
        // set.
        if(shader != null && (_lightmapMainShader == null || forceOverride))
        {
            _lightmapMainShader = shader;
            if(_lightmap != null)
                UpdateSpriteInstanceRenderer();
        }
    }

    /// <summary>
    /// Assigns a shader used for the submesh lightmapping pass. Should not have AlphaBlending 
    /// enabled and use opaque texutes.
    /// </summary>
    public void SetLightmapSubShader(Shader shader, bool forceOverride)
    {
        // This also requires an opaque polygon, and SpriteBase must not be null here.
        if(shader != null && SpriteBase.Polygon.IsOpaqueAvailable && (_lightmapSubShader == null || forceOverride))
        {
            _lightmapSubShader = shader;
            if(_lightmap != null)
                UpdateSpriteInstanceRenderer();
        }
    }

    /// <summary>
    /// Sets the THLightmap id that served as the base lightmap in the scene.
    /// </summary>
    public void SetLightmapId(int id)
    {
        _lightmapId = id;
    }

    /// <summary>
    /// Sets the id of this lightmapped object
    /// </summary>
    public void SetLightmapObjectId(int id)
    {
        _lightmapObjectId   = id;
    }

    /// <summary>
    /// Gets the THLightmap object this instance was added to or null.
    /// </summary>
    public THLightmap GetLightmap()
    {
        return _lightmap;
    }

    /// <summary>
    /// Gets the shader used when lightmapping is used or null if none was assigned.
    /// </summary>    
    public Shader GetLightmapMainShader()
    {
        return _lightmapMainShader;
    }

    /// <summary>
    /// Gets the shader used when lightmapping is used with a submesh or null if none was assigned.
    /// </summary>
    public Shader GetLightmapSubShader()
    {
        return _lightmapSubShader;
    }

    /// <summary>
    /// Gets the list of main textures in the order they were detected in the sprite including the atlas texture 
    /// if used. Null if nothing was set.
    /// </summary>
    public Texture2D[] GetMainTextures()
    {
        if(_spriteBase == null)
            return null;

        THSpriteInstance sce    = _spriteBase.GetSpriteById(_id,_lodId,false);
        if(sce == null)
            return null;

        return sce.GetMainTextures();
    }


    /// <summary>
    /// Gets the bounds of the renderer.
    /// </summary>
    public Bounds GetBounds()
    {
        return renderer.bounds;
    }

    /// <summary>
    /// Sets the mesh filter either with submesh or custom created depending on the sprite settings.
    /// </summary>
    private void SetMeshFilter()
    {
        MeshFilter mf           = GetComponent<MeshFilter>();
        // The filter must exist before the sprite instance sets it up.
        if(mf == null)
            mf                  = gameObject.AddComponent<MeshFilter>();
            
        SpriteBase.GetSpriteById(_id,_lodId,false).SetMeshFilter(this);
    }

    /// <summary>
    /// Sets the mesh renderer based on lightmapping, cutout or opaque shader.
    /// </summary>
    private void SetMeshRenderer()
    {
        MeshRenderer mr         = GetComponent<MeshRenderer>();
        if(mr == null)
            mr                  = gameObject.AddComponent<MeshRenderer>();    

        SpriteBase.GetSpriteById(_id,_lodId,false).SetMeshRenderer(this);
    }
}
