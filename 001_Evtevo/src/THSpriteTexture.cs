/// <summary>
/// Pairs a texture with a THRect region. When no region is given, the rectangle covers the whole
/// texture.
/// </summary>
[System.Serializable]
public class THSpriteTexture
{
    [UnityEngine.SerializeField]
    private UnityEngine.Texture2D _texture;

    [UnityEngine.SerializeField]
    private THRect _textureRect;

    public THSpriteTexture (UnityEngine.Texture2D texture, THRect textureRect = null)
    {
        _texture = texture;
        TextureRect = textureRect ?? new THRect(0, texture.width, 0, texture.height);
    }

    public UnityEngine.Texture2D Texture
    {
        get { return _texture; }
    }

    public THRect TextureRect
    {
        get { return _textureRect; }
        set { _textureRect = value; }
    }
}
