/*
 * Serializable entry placing one THSpriteBase at a THRect inside an atlas. WriteTextureToAtlas
 * copies the sprite's pixels into the atlas texture at that rect; any failure or out-of-bounds
 * rect sets RemoveOnApply instead of writing. EditorRect and HasPixelAtPosition support picking in
 * an editor view by converting the rect and testing sprite alpha.
 */
using System;
using UnityEngine;

[Serializable]
public class THAtlasElement
{
    [SerializeField]
    private THSpriteBase _sprite;
    [SerializeField]
    private THRect _atlasRect;
    [SerializeField]
    private bool _removeOnApply = false;

    public THAtlasElement(THSpriteBase sprite, THRect atlasRect)
    {
        _sprite = sprite;
        _atlasRect = atlasRect;
    }

    public THRect AtlasRect
    {
        get
        {
            return _atlasRect;
        }
        set
        {
            _atlasRect = value;
        }
    }

    public bool RemoveOnApply
    {
        get
        {
            return _removeOnApply;
        }
        set
        {
            _removeOnApply = value;
        }
    }

    public THSpriteBase Sprite
    {
        get
        {
            return _sprite;
        }
        set
        {
            _sprite = value;
        }
    }

    public Rect EditorRect(float editorHeight)
    {
        Rect r = AtlasRect.ToEditorRect(editorHeight);
        return r;
    }

    public void OnDestroyAtlas()
    {
        _sprite.OnAtlasRemoved();
    }

    public void WriteTextureToAtlas(Texture2D atlasTexture)
    {
        // Once RemoveOnApply is set, later calls return at once. A missing sprite, rect or source
        // texture also marks the element for removal.
        if (RemoveOnApply || _sprite == null || _atlasRect == null || _sprite.AtlasTexture.Texture == null)
        {
            RemoveOnApply = true;
            return;
        }

        try
        {
            THRect atlasRect = new THRect(0, atlasTexture.width, 0, atlasTexture.height);
            // The whole element rect must lie inside the atlas bounds. If it does not, the element
            // is flagged and nothing is written.
            if (!atlasRect.IsRectCompletelyWithin(_atlasRect))
            {
                RemoveOnApply = true;
                return;
            }

            // Bounds are truncated to int, with x2 and y2 exclusive. Source coordinates are offset
            // by x1 and y1, so atlas pixel (x1+3, y1+5) reads sprite pixel (3, 5).
            for (int y = (int)_atlasRect.y1; y < (int)_atlasRect.y2; y++)
            {
                for (int x = (int)_atlasRect.x1; x < (int)_atlasRect.x2; x++)
                {
                    if (!atlasRect.IsPointWithinOrOnRect(new Vector2(x, y)))
                        continue;

                    Color atlasColor = atlasTexture.GetPixel(x, y);
                    Color objectColor = Sprite.AtlasTexture.Texture.GetPixel(
                        x - (int)_atlasRect.x1,
                        y - (int)_atlasRect.y1);

                    // Only pixels with non-zero alpha are written. Each write adds the sprite
                    // colour to the existing atlas colour rather than replacing it. The changes
                    // reach the GPU only after the texture's Apply.
                    if (Math.Abs(objectColor.a) > float.Epsilon)
                    {
                        // Object pixel
                        Color newColor = atlasColor + objectColor;
                        atlasTexture.SetPixel(x, y, newColor);
                    }
                }
            }

        }
        catch (Exception e)
        {
            // Any exception is logged by its message only, and the element is flagged for removal.
            Debug.Log(e.Message);
            RemoveOnApply = true;
        }

    }

    public bool HasPixelAtPosition(Vector2 mousePosition)
    {
        if (!AtlasRect.IsPointWithinOrOnRect(mousePosition))
        {
            return false;
        }

        // The mouse position is made relative to the rect's lower-left corner and truncated to
        // pixel indices; alpha above 0.01 counts as a hit.
        Vector2 relMousePos = mousePosition - new Vector2(AtlasRect.x1, AtlasRect.y1);
        return Sprite.AtlasTexture.Texture.GetPixel((int)relMousePos.x, (int)relMousePos.y).a > 0.01f;
    }



}
