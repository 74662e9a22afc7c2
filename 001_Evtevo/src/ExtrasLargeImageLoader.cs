// The game's own loader of full-size extras images (missing from the first commit), written from its callers.
using UnityEngine;

/// <summary>
/// Keeps one full-size extras image (Resources "Extras/&lt;ExtraImageIndex&gt;") loaded only
/// while it is on screen: LoadImage loads it and shows it on the object's UITexture, UnloadImage
/// hides it and unloads it.
/// </summary>
public class ExtrasLargeImageLoader : MonoBehaviour
{
	private const string ResourceFolder = "Extras/";

	private Texture2D _image;

	public int ExtraImageIndex { get; set; }

	public void LoadImage()
	{
		if (_image == null)
		{
			_image = Resources.Load<Texture2D>(ResourceFolder + ExtraImageIndex);
			if (_image == null)
			{
				Debug.LogError("Extras image " + ExtraImageIndex + " could not be loaded", this);
			}
		}
		SetVisible(_image != null);
	}

	public void UnloadImage()
	{
		SetVisible(false);
		if (_image != null)
		{
			Resources.UnloadAsset(_image);
			_image = null;
		}
	}

	private void SetVisible(bool visible)
	{
		UITexture texture = GetComponentInChildren<UITexture>();
		if (texture != null)
		{
			texture.mainTexture = visible ? _image : null;
			texture.enabled = visible;
		}
	}
}
