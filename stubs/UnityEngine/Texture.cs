// Stand-in for the Unity engine: textures (Texture2D keeps its pixels, at its format's precision) and render textures.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		RGB565 = 4,
		ARGB4444 = 5,
		Default = 7,
		ARGBFloat = 11
	}

	public class Texture : Object
	{
		internal int Width, Height;

		public int width => Width;
		public int height => Height;
	}

	public class Texture2D : Texture
	{
		Color[] _pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Width = Math.Max(0, width);
			Height = Math.Max(0, height);
			_pixels = new Color[Width * Height];
		}

		/// <summary>What a pixel of this format can hold: 8 bits a channel, 4 bits, 5-6-5, alpha only or no alpha.</summary>
		Color Store(Color c)
		{
			switch (format)
			{
				case TextureFormat.Alpha8:
					return new Color(1f, 1f, 1f, Bits(c.a, 255));
				case TextureFormat.RGB24:
				case TextureFormat.DXT1:
					return new Color(Bits(c.r, 255), Bits(c.g, 255), Bits(c.b, 255), 1f);
				case TextureFormat.RGB565:
					return new Color(Bits(c.r, 31), Bits(c.g, 63), Bits(c.b, 31), 1f);
				case TextureFormat.ARGB4444:
					return new Color(Bits(c.r, 15), Bits(c.g, 15), Bits(c.b, 15), Bits(c.a, 15));
				default:
					return new Color(Bits(c.r, 255), Bits(c.g, 255), Bits(c.b, 255), Bits(c.a, 255));
			}
		}

		static float Bits(float v, int max)
		{
			return (float)Math.Round(Mathf.Clamp01(v) * max) / max;
		}

		/// <summary>Out-of-range coordinates repeat the texture, Unity's default wrap mode.</summary>
		static int Wrap(int v, int size)
		{
			return ((v % size) + size) % size;
		}

		public Color GetPixel(int x, int y)
		{
			if (_pixels.Length == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			return _pixels[Wrap(y, Height) * Width + Wrap(x, Width)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < Width && y < Height)
			{
				_pixels[y * Width + x] = Store(color);
			}
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					block[j * blockWidth + i] = GetPixel(x + i, y + j);
				}
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, Width, Height, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				Debug.LogError("Texture2D.SetPixels: array size is too small");
				return;
			}
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
				}
			}
		}

		/// <summary>Would upload the pixels to the GPU; the pixels are already where GetPixel reads them.</summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		internal override Object ShallowCopy()
		{
			Texture2D copy = (Texture2D)base.ShallowCopy();
			copy._pixels = (Color[])_pixels.Clone();
			return copy;
		}
	}

	/// <summary>A surface of a render texture, what Graphics.SetRenderTarget takes.</summary>
	public struct RenderBuffer
	{
		internal RenderTexture Texture;
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> FreeTemporaries = new List<RenderTexture>();

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		/// <summary>A render texture's size can change while it is released.</summary>
		public new int width
		{
			get { return Width; }
			set { Width = value; }
		}

		public new int height
		{
			get { return Height; }
			set { Height = value; }
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			Width = width;
			Height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }

		public RenderBuffer colorBuffer
		{
			get { return new RenderBuffer { Texture = this }; }
		}

		public RenderBuffer depthBuffer
		{
			get { return new RenderBuffer { Texture = this }; }
		}

		/// <summary>Would allocate the surface on the GPU; there is none, so it always succeeds.</summary>
		public bool Create()
		{
			return true;
		}

		public void Release()
		{
		}

		public void SetGlobalShaderProperty(string propertyName)
		{
			Shader.SetGlobalTexture(propertyName, this);
		}

		/// <summary>A render texture from the pool: one released earlier with the same size and format, or a new one.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			FreeTemporaries.RemoveAll(t => t == null);
			RenderTexture rt = FreeTemporaries.FirstOrDefault(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
			if (rt != null)
			{
				FreeTemporaries.Remove(rt);
				return rt;
			}
			return new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !FreeTemporaries.Contains(temp))
			{
				FreeTemporaries.Add(temp);
			}
		}
	}

	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2
	}
}
