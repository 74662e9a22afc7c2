using UnityEngine;

/// <summary>
/// Interface for components which want to have their shader replaced by a new shader due to lightmapping effects
/// E.g. enabling light mapping would override all shaders to lightmapped shaders
/// </summary>
public interface ILightmappable
{

	
	/// <summary>
	/// Shader applied as the main pass when lightmapping is on.
	/// </summary>
	Shader GetLightmapMainShader();
	
	/// <summary>
	/// Shader applied to the sub-texture pass.
	/// </summary>
	Shader GetLightmapSubShader();
	
	/// <summary>
	/// Textures the lightmap build reads from this object.
	/// </summary>
	Texture2D[] GetMainTextures();
	
	/// <summary>
	/// Bounds used to place the object in the lightmap.
	/// </summary>
	Bounds GetBounds();
	
	/// <summary>
	/// The lightmap currently assigned, if any.
	/// </summary>
	THLightmap GetLightmap();
	
	/// <summary>
	/// This callback will be called as soon as the platform supports lightmapping
	/// </summary>
	/// <param name="shader">shader</param>
	void SetLightmapMainShader(Shader shader, bool forceOverride);
	
	/// <summary>
	/// This callback will be called as soon as the platform supports lightmapping
	/// </summary>
	/// <param name="shader">shader</param>
	void SetLightmapSubShader(Shader shader, bool forceOverride);
	
	/// <summary>
	/// Callback implementers can use to get a unique id which they can transmit to the shader
	/// </summary>
	/// <param name="id">id</param>
	void SetLightmapId(int id);
	
	/// <summary>
	/// Callback implementers can use to get a unique object id for the lightmap sub texture
	/// </summary>
	/// <param name="id">id</param>
	void SetLightmapObjectId(int id);
	
	/// <summary>
	/// Called when lightmapping is activated
	/// </summary>
	/// <param name="lightmap">lightmap</param>
	void OnLightmapAdded(THLightmap lightmap, bool enableLightmappingImmediate);
	
	/// <summary>
	/// Called when the lightmap is updated
	/// </summary>
	/// <param name="lightmap"></param>
	void OnLightmapUpdated(THLightmap lightmap);
	/// <summary>
	/// Called when lightmapping is deactivated
	/// </summary>
	/// <param name="lightmap">lightmap</param>
	void OnLightmapRemoved(THLightmap lightmap);
}
