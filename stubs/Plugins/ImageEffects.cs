// Stand-in for Unity's Standard Assets image effects (camera post effects): they keep their settings and draw nothing.
using UnityEngine;

/// <summary>Base of the post effects: checks that the device can run image effects, else switches the effect off.</summary>
public class PostEffectsBase : MonoBehaviour
{
	public bool CheckSupport(bool needDepth)
	{
		bool isSupported = SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures
			&& (!needDepth || SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth));
		if (!isSupported)
		{
			enabled = false;
			return false;
		}
		if (needDepth && camera != null)
		{
			camera.depthTextureMode |= DepthTextureMode.Depth;
		}
		return true;
	}
}

public class Bloom : PostEffectsBase
{
}

public class FastBloom : PostEffectsBase
{
}

public class Vignetting : PostEffectsBase
{
}

public class ScreenOverlay : PostEffectsBase
{
}

public class DepthOfField34 : PostEffectsBase
{
	public Transform objectFocus;
}

public class DepthOfFieldScatter : PostEffectsBase
{
	public Transform focalTransform;
}

/// <summary>Antialiasing as a post effect; Instance is the last one that woke, until it is destroyed.</summary>
public class AntialiasingAsPostEffect : PostEffectsBase
{
	public static AntialiasingAsPostEffect Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}

public class GrayscaleEffect : MonoBehaviour
{
}
