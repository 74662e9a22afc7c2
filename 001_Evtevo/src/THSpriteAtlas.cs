/*
 * Atlas asset that places sprites as rectangles and keeps one material per shader. Each element
 * pairs a sprite with its atlas rectangle. An element marked RemoveOnApply is still stored and can
 * be restored by Add. Every add or remove builds a new array from a list copy instead of editing
 * the stored one, so arrays handed out earlier keep their old contents.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class THSpriteAtlas : THAsset
{
#region Properties
	[SerializeField]
	private THAtlasElement[] _atlasElements = new THAtlasElement[0];
	[SerializeField]
	private bool _auto;
	public bool Auto
	{
	 set { _auto = value; }
	 get { return _auto; }
	}
	[SerializeField]
	private Material[] _materials;
	public Material[] Materials
	{
	 set { _materials = value; }
	 get { return _materials; }
	}
	[SerializeField]
	private Vector2 _size = new Vector2(1024, 1024);
	public Vector2 Size
	{
	 set { _size = value; }
	 get { return _size; }
	}
	[SerializeField]
	private Texture2D _texture;
	public Texture2D Texture
	{
	 set { _texture = value; }
	 get { return _texture; }
	}
	
	public THAtlasElement[] AtlasElements
	{
		get { return _atlasElements; }
	}
#endregion

	/// <summary>
	/// Resizes an element's rectangle when the sprite's texture size has changed, keeping its x1/y1
	/// corner. Returns true only when it resized, and false for a null sprite, a sprite not in the
	/// atlas, or an unchanged size.
	/// </summary>
	public bool OnSpriteBaseUpdated(THSpriteBase spriteBase)
	{
		if (spriteBase == null)
			return false;
		
		THAtlasElement atlasElement = GetAtlasElement(spriteBase);
		if (atlasElement == null)
			return false;
		
		if (!Mathf.Approximately(atlasElement.AtlasRect.width, spriteBase.AtlasTexture.TextureRect.width)
		|| !Mathf.Approximately(atlasElement.AtlasRect.height, spriteBase.AtlasTexture.TextureRect.height))
		{
			atlasElement.AtlasRect = new THRect(atlasElement.AtlasRect.x1, 
			atlasElement.AtlasRect.x1 + spriteBase.AtlasTexture.TextureRect.width,
			atlasElement.AtlasRect.y1, atlasElement.AtlasRect.y1 + spriteBase.AtlasTexture.TextureRect.height);
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Notifies every non-null element; the element array itself is left in place.
	/// </summary>
	public void Delete ()
	{
		if (_atlasElements == null)
			return;
		
		foreach (THAtlasElement atlasElement in _atlasElements.Where(atlasElement => atlasElement != null))
		{
			atlasElement.OnDestroyAtlas();
		}
	}
	
	public void Add(THSpriteBase sprite, Vector2 position)
	{
		if (sprite == null)
			return;
		
		THAtlasElement atlasElement = GetAtlasElement(sprite);
		
		// An element that is present and not marked for removal is left untouched. A marked one is
		// revived and moved to the new position.
		if (atlasElement != null)
		{
			if (!atlasElement.RemoveOnApply)
				return;
			
			atlasElement.RemoveOnApply = false;
		}
		
		THRect rect = GetTextureRect(sprite, position);
		
		if (rect == null)
			return;
		
		if (atlasElement == null)
		{
			List<THAtlasElement> atlasElementList = new List<THAtlasElement>(AtlasElements);
			atlasElementList.Add(new THAtlasElement(sprite, rect));
			_atlasElements = atlasElementList.ToArray();
		}
		else atlasElement.AtlasRect = rect;
	}
	
	public bool HasValidElements()
	{
		// True when at least one element is not marked RemoveOnApply; false for an empty atlas.
		return AtlasElements.Any(atlasElement => !atlasElement.RemoveOnApply);
	}
	
	public void Remove(THSpriteBase sprite)
	{
		if (sprite == null)
			return;
		
		THAtlasElement atlasElement = GetAtlasElement(sprite);
		
		if (atlasElement == null)
			return;
		
		// Only the first element matching the sprite is removed.
		List<THAtlasElement> atlasElementList = new List<THAtlasElement>(AtlasElements);
		atlasElementList.Remove(atlasElement);
		_atlasElements = atlasElementList.ToArray();
	}
	
	public void Remove(THAtlasElement atlasElement)
	{
		if (_atlasElements == null || atlasElement == null)
			return;
		
		List<THAtlasElement> atlasElementList = new List<THAtlasElement>(AtlasElements);
		atlasElementList.Remove(atlasElement);
		_atlasElements = atlasElementList.ToArray();
	}
	
	public THRect GetAtlasRect(THSpriteBase sprite)
	{
		if (sprite == null)
			return null;
		
		THAtlasElement atlasElement = GetAtlasElement(sprite);
		
		return atlasElement != null ? atlasElement.AtlasRect : null;
	}
	
	public Material GetMaterialForShader(Shader shader)
	{
		if (shader == null || Materials == null || Materials.Length == 0)
			return null;

        // Matching is by shader reference; the first match wins and null entries are skipped.
        return Materials.FirstOrDefault(material => material != null && material.shader != null && material.shader == shader);
	}
	
	public bool AddMaterial(Material material)
	{
		if (material == null || material.shader == null)
			return false;
		
		if (_materials == null)
			_materials = new Material[0];
		
		// Keeps at most one material per shader: a material whose shader is already present is
		// rejected with false.
		if (GetMaterialForShader(material.shader) != null)
			return false;
		
		List<Material> materialList = new List<Material>(_materials) { material };

	    _materials = materialList.ToArray();

        return true;
	}
	
	public Material RemoveMaterialForShader(Shader shader)
	{
		if (shader == null)
			return null;
		
		Material material = GetMaterialForShader(shader);
		
		if (material == null)
			return null;
		
		List<Material> materialList = new List<Material>(Materials);
		
		materialList.Remove(material);
		
		_materials = materialList.ToArray();
		
		// Returns the removed material, or null when no material used the shader.
		return material;
	}
	
	public THAtlasElement GetAtlasElement(THSpriteBase sprite)
	{
		// Null when no element holds the sprite.
		return AtlasElements.FirstOrDefault(element => element.Sprite == sprite);
	}
	
	private THRect GetTextureRect(THSpriteBase sprite, Vector2 position)
	{
		// Centers the rectangle on position, with its corner rounded to whole pixels; e.g.
		// position (100, 50) with a 30×20 texture gives corner (85, 40) and a rect spanning x
		// 85..115 and y 40..60.
		Vector2 corner = new Vector2(Mathf.RoundToInt(position.x - (sprite.AtlasTexture.TextureRect.width / 2)),
		                                Mathf.RoundToInt(position.y - (sprite.AtlasTexture.TextureRect.height / 2)));

        return new THRect(corner.x, corner.x 
		    + sprite.AtlasTexture.TextureRect.width, corner.y, 
		    corner.y + sprite.AtlasTexture.TextureRect.height);
	}
	
	public override string GetDataSubFolder()
	{
		return "Atlases";
	}
}
