using UnityEngine;

/// <summary>
/// Sprite renderer component holding the sprite and its main and sub materials.
/// </summary>
public class THSpriteRenderer : MonoBehaviour {
    public THSprite sprite;

    /// <summary>
    /// Gets as sets whether the content should be rendered.
    /// </summary>
    public bool Active {
        get { return this._active; }
        set { this._active = value; }
    }


    /// <summary>
    /// Public fields stay serialized even though they are hidden in the inspector.
    /// </summary>
    [UnityEngine.HideInInspector]
    public Material _mainMaterial = null;
    
    [UnityEngine.HideInInspector]
    public Material _subMaterial = null;

    /// <summary>
    /// Defaults to true so content renders until it is turned off.
    /// </summary>
    private bool _active = true;


    public void UpdateSpriteRenderer(Material mainMaterial = null, Material subMaterial = null) {
    }
}
