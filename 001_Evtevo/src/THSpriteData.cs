/*
 * Serialized asset holding per-sprite settings: orientation (XZ by default), opaque and plane
 * flags, atlas use, scale, pixels per world unit, texture rectangle and size, thresholds, polygon,
 * trimmed texture and atlas. Apart from plain accessors, it derives atlas availability and
 * converts scale between world units and stored pixels.
 */
using UnityEngine;

public class THSpriteData : ScriptableObject
{
    [SerializeField]
    private THSprite sprite;

    [SerializeField]
    private THSpriteOrientation _orientation = THSpriteOrientation.XZ;

    [SerializeField]
    private bool _opaque;

    [SerializeField]
    private bool _usePlane;

    [SerializeField]
    public bool _useAtlas;

    /// <summary>
    /// Stored in pixels. The Scale property converts it to and from world units.
    /// </summary>
    [SerializeField]
    private Vector2 _scale;

    /// <summary>
    /// Scale reads and writes through this value. Setting Scale to 2 x 1 at 128 stores 256 x 128,
    /// and changing this to 256 afterwards makes Scale read back 1 x 0.5.
    /// </summary>
    [SerializeField]
    private float _pixelsPerWorldUnit;

    [SerializeField]
    private THRect _textureRect;

    [SerializeField]
    private Vector2 _textureSize;

    [SerializeField]
    private float _alphaThreshold;

    [SerializeField]
    private float _opaqueThreshold;

    [SerializeField]
    private THPolygon _polygon;

    [SerializeField]
    private Texture2D _trimmedTexture;

    [SerializeField]
    private THSpriteAtlas _spriteAtlas;

    #region Public Properties

    public float AlphaThreshold
    {
        get { return _alphaThreshold; }
        set { _alphaThreshold = value; }
    }

    public THSpriteAtlas SpriteAtlas
    {
        get { return _spriteAtlas; }
        set { _spriteAtlas = value; }
    }

    /// <summary>
    /// True only when an atlas is assigned and it has a texture.
    /// </summary>
    public bool IsAtlasAvailable
    {
        get
        {
            return _spriteAtlas != null && _spriteAtlas.Texture != null;
        }
    }

    public bool Opaque
    {
        get { return _opaque; }
        set { _opaque = value; }
    }

    public float OpaqueThreshold
    {
        get { return _opaqueThreshold; }
        set { _opaqueThreshold = value; }
    }

    public THSpriteOrientation Orientation
    {
        get { return _orientation; }
        set { _orientation = value; }
    }
    
    public float PixelsPerWorldUnit
    {
        get { return _pixelsPerWorldUnit; }
        set { _pixelsPerWorldUnit = value; }
    }

    public THPolygon Polygon
    {
        get { return _polygon; }
        set { _polygon = value; }
    }

    /// <summary>
    /// Returns the stored scale divided by pixels per world unit, e.g. 256 x 128 at 128 gives 2 x
    /// 1; the setter multiplies by it again. A zero divisor gives infinity or NaN.
    /// </summary>
    public Vector2 Scale
    {
        get { return _scale / PixelsPerWorldUnit; }
        set { _scale = value * PixelsPerWorldUnit; }
    }

    public THSprite Sprite
    {
        get { return sprite; }
        set { sprite = value; }
    }

    public THRect TextureRect
    {
        get { return _textureRect; }
        set { _textureRect = value; }
    }

    public Vector2 TextureSize
    {
        get { return _textureSize; }
        set { _textureSize = value; }
    }

    public Texture2D TrimmedTexture
    {
        get { return _trimmedTexture; }
        set { _trimmedTexture = value; }
    }

    public bool UseAtlas
    {
        get { return _useAtlas; }
        set { _useAtlas = value; }
    }

    public bool UsePlane
    {
        get { return _usePlane; }
        set { _usePlane = value; }
    }

    #endregion Public Properties
}
