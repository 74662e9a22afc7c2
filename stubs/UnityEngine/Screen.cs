// Stand-in for the Unity engine: the screen, its resolutions and the machine's graphics answers (a host with no GPU).
using System;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	/// <summary>The screen: 1280x720 windowed until the host or the game sets a resolution.</summary>
	public static class Screen
	{
		static readonly Resolution[] Modes =
		{
			Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1280, 800), Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080)
		};

		static Resolution Mode(int w, int h) => new Resolution { width = w, height = h };

		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }

		/// <summary>The display's modes, smallest first.</summary>
		public static Resolution[] resolutions => (Resolution[])Modes.Clone();

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
		{
			Screen.width = Math.Max(1, width);
			Screen.height = Math.Max(1, height);
			fullScreen = fullscreen;
		}
	}

	/// <summary>Fixed answers describing the machine: image effects and render textures are said to be supported so their code runs.</summary>
	public static class SystemInfo
	{
		public static string operatingSystem => Environment.OSVersion.ToString();
		/// <summary>Unity answers -1 when it cannot tell the fill rate; with no GPU there is none to tell.</summary>
		public static int graphicsPixelFillrate => -1;
		public static int supportedRenderTargetCount => 4;
		public static bool supportsImageEffects => true;
		public static bool supportsRenderTextures => true;

		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
	}
}
