using UnityEngine;

/// <summary>
/// Serializable so the atlas flag is stored with the object that holds these settings.
/// </summary>
[System.Serializable]
public class  THTextureSettings 
{
	[SerializeField]
    private bool _useAtlas = false;
    public THTextureSettings() 
	{
    }

    /// <summary>
    /// Instantiates a new texture settings as a copy of an existing one.
    /// </summary>
    public THTextureSettings(THTextureSettings textureSettings) 
	{
        // Only the atlas flag is copied, and textureSettings must not be null.
        _useAtlas = textureSettings.UseAtlas;
    }
	
    /// <summary>
    /// Gets or sets whether a sprite should use its atlas.
    /// </summary>
    public bool UseAtlas 
	{
        get 
		{
            return _useAtlas;
        }
        set 
		{
            if (value == _useAtlas) {
                return;
            }
            _useAtlas = value;
        }
    }
}
