/*
 * ScriptableObject asset holding a sprite's name, texture, mesh, sprite data, and a transparent
 * and an opaque material. Listeners attach to SpriteUpdated and receive the current materials
 * whenever OnSpriteUpdated is called.
 */
using System;
using Mesh = UnityEngine.Mesh;
using ScriptableObject = UnityEngine.ScriptableObject;
using UnityEngine;

public class THSprite : ScriptableObject
{

#region Properties
	[HideInInspector, SerializeField]
	private string _name;
	
	[SerializeField, HideInInspector]
	private Texture2D _texture;
	/// <summary>
	/// Returns the same field as Texture.
	/// </summary>
	public Texture2D ActiveTexture
	{
		get { return _texture; }
	}
	
	[HideInInspector, SerializeField]
	private Mesh _mesh;
	public Mesh Mesh
	{
		get { return _mesh; }
		set { _mesh = value; }
	}
	
	[SerializeField, HideInInspector]
	private Material _transparent;
	[SerializeField, HideInInspector]
	private Material _opaque;
	
	[SerializeField, HideInInspector]
	private THSpriteData _spriteData;
	
	/// <summary>
	/// Receives the transparent material first, then the opaque one.
	/// </summary>
	public Action<Material,Material> SpriteUpdated;
	
#endregion

#region Getters
	public string Name
	{
	  get { return _name; }
	  set { _name = value; }
	}
	
	public Material Opaque
	{
		get { return _opaque; }
		set { _opaque = value; }
	}
	
	public THSpriteData SpriteData
	{
		get { return _spriteData; }
		set { _spriteData = value; }
	}
	
	public Texture2D Texture
	{
		get { return _texture; }
		set { _texture = value; }
	}
	
	public Material Transparent
	{
		get { return _transparent; }
		set { _transparent = value; }
	}
#endregion

#region Methods
	public void OnSpriteUpdated()
	{
		// Skips the call when nobody has subscribed.
		if (SpriteUpdated != null)
			SpriteUpdated(_transparent, _opaque);
	}
#endregion
}
