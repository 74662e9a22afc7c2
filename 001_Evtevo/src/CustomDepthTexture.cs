/*
 * Renders the main camera into a colour texture and a depth-format texture at once, as two colour
 * targets. The depth one is published to shaders as _CameraDepthTexture, and the colour result is
 * copied to this camera's output. Init runs on enable. It finds the depth camera by tag and the
 * shader by name, frees any earlier depth texture, and creates both textures only if the hardware
 * supports multiple render targets. OnRenderImage then does the per-frame render, and
 * OnResolutionChanged resizes both textures on request.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomDepthTexture : MonoBehaviour
{
	#region all
	/// <summary>
	/// Depth buffer bits for the colour texture; the depth texture itself is created with 16.
	/// </summary>
	private const int Depth = 24;

	[SerializeField]
	private Shader _depthShader;

	[SerializeField]
	private Camera _depthCam;

	public Camera _mainCam;

	public RenderTexture _depthTexture;

	public RenderTexture _colorTexture;

	private int _width;

	private int _height;

	private bool _supported;



	public static bool _isSet = false;
	#endregion

	private void OnEnable()
	{
		Init();
	}

	private void Init()
	{
		if (_depthCam == null)
		{ 
			GameObject depthCameraObject = GameObject.FindWithTag("DepthCamera");
			if(depthCameraObject!=null)
			_depthCam = depthCameraObject.GetComponent<Camera>();
		}

		if (_depthShader == null)
			_depthShader = Shader.Find("Texture2Sprite/CustomDepthTexture");

		// Without this object's camera, the depth camera or the shader, any existing depth texture
		// is freed and nothing is created.
		if (this.camera == null || this._depthCam == null || this._depthShader == null)
		{
			DestroyDepthTextureIfPossible();
			return;
		}

		// Freeing first means a re-enable does not leave an earlier depth texture allocated.
		DestroyDepthTextureIfPossible();

		// More than one render target is needed because OnRenderImage writes colour and depth
		// buffers in one pass.
		this._supported = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth)
		                  && SystemInfo.supportsImageEffects
		                  && SystemInfo.supportsRenderTextures
		                  && SystemInfo.supportedRenderTargetCount > 1;

		if (!this._supported)
			return;

		// Both textures match the main camera's pixel size, and OnResolutionChanged resizes
		// both targets when that size changes.
		this._width = (int) _mainCam.pixelWidth;
		this._height = (int) _mainCam.pixelHeight;

		//Create all our textures
		this._depthTexture = new RenderTexture(_width, _height, 16, RenderTextureFormat.Depth);
		this._depthTexture.Create();
		// Shaders that sample _CameraDepthTexture read this texture from now on.
		this._depthTexture.SetGlobalShaderProperty("_CameraDepthTexture");

		this._colorTexture = new RenderTexture(_width, _height, Depth, RenderTextureFormat.Default);
		this._colorTexture.Create();

		//Setup cameras
		this.camera.depthTextureMode = DepthTextureMode.None;
	}

	private void OnPreRender()
	{
		// Clears both colour and depth before this camera renders, colour to Color.clear and depth
		// to 0.
		GL.Clear(true, true, Color.clear, 0.0f);
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		// When Init bailed out or the hardware was unsupported, the textures are null and the
		// frame is skipped.
		if (_mainCam == null || this._colorTexture == null || this._depthTexture == null)
			return;

		//First pass
		Graphics.SetRenderTarget(new[] {this._colorTexture.colorBuffer, this._depthTexture.colorBuffer},
			this._colorTexture.depthBuffer);
		// The main camera draws into the two targets set just above: its first output to the
		// colour texture and its second to the depth-format texture. Both share the colour
		// texture's depth buffer.
		_mainCam.Render();
		RenderTexture.active = null;

		// The colour result becomes this camera's final image.
		Graphics.Blit(this._colorTexture, dst);

		_colorTexture.Release();
	}

	private void OnDisable()
	{
		DestroyDepthTextureIfPossible();
	}

	/// <summary>
	/// Releases and destroys only the depth texture, then detaches any depth camera's target.
	/// </summary>
	private void DestroyDepthTextureIfPossible()
	{
		if (this._depthTexture == null)
			return;

		//Attempt to release the depth texture so it's not lost in memory
		this._depthTexture.Release();
		GameObject.Destroy(this._depthTexture);

		if (this._depthCam == null)
			return;

		this._depthCam.targetTexture = null;
	}

	public void OnResolutionChanged()
	{
		// Disabled components have no textures to resize.
		if (!this.enabled)
			return;

		// Both textures are released, resized to the main camera's pixel size and re-created.
		this._width = (int) _mainCam.pixelWidth;
		this._height = (int) _mainCam.pixelHeight;

		//Update render texture
		_depthTexture.Release();
		_depthTexture.width = _width;
		_depthTexture.height = _height;
		_depthTexture.Create();

		_colorTexture.Release();
		_colorTexture.width = _width;
		_colorTexture.height = _height;
		_colorTexture.Create();
	}
}
