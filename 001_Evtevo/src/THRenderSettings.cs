/*
 * Serializable rendering options: shadow flags, a mobile opaque flag, and a main and a sub
 * shader/material pair. The first constructor looks shaders up by name, and the second copies
 * another instance.
 */
using System;
using UnityEngine;

[Serializable]
public class THRenderSettings
{
#region Public Properties
	[SerializeField]
	private bool _castShadows;
	public bool CastShadows
	{
		set { _castShadows = value; }
		get { return _castShadows; }
	}
	
	[SerializeField]
	private Material _mainMaterial;
	public Material MainMaterial
	{
		set { _mainMaterial = value; }
		get { return _mainMaterial; }
	}
	
	[SerializeField]
	private Shader _mainShader;
	public Shader MainShader
	{
		set { _mainShader = value; }
		get { return _mainShader; }
	}

	[SerializeField]
	private bool _receiveShadows;
	public bool ReceiveShadows
	{
		set { _receiveShadows = value; }
		get { return _receiveShadows; }
	}
	
	[SerializeField]
	private Material _subMaterial;
	public Material SubMaterial
	{
		set { _subMaterial = value; }
		get { return _subMaterial; }
	}
	
	[SerializeField]
	private Shader _subShader;
	public Shader SubShader
	{
		set { _subShader = value; }
		get { return _subShader; }
	}
	
	[SerializeField]
	private bool _mobileOpaque;
	public bool MobileOpaque
	{
		set { _mobileOpaque = value; }
		get { return _mobileOpaque; }
	}
#endregion

	public THRenderSettings(bool isOpaqueAvailable)
	{
		_mainShader = Shader.Find("Texture2Sprite/Transparent");
		
		// Without opaque support the sub shader stays null, and only the transparent main shader
		// is assigned.
		if (!isOpaqueAvailable)
		{
			return;
		}
		
		_subShader = Shader.Find("Texture2Sprite/Opaque");
	}
	
	public THRenderSettings(THRenderSettings renderSettings)
	{
		// Copies all seven fields. Materials and shaders are object references, so both instances
		// share the same Material and Shader objects.
		_mainShader = renderSettings.MainShader;
		_subShader = renderSettings.SubShader;
		_mainMaterial = renderSettings.MainMaterial;
		_subMaterial = renderSettings.SubMaterial;
		_castShadows = renderSettings.CastShadows;
		_receiveShadows = renderSettings.ReceiveShadows;
		_mobileOpaque = renderSettings.MobileOpaque;
	}
}
