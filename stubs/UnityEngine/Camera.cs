// Stand-in for the Unity engine: cameras, with their projection computed for real (perspective and orthographic); nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TransparencySortMode
	{
		Default,
		Perspective,
		Orthographic
	}

	public class Camera : Behaviour
	{
		float? _aspect;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderTexture targetTexture { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }

		/// <summary>Normalized viewport rectangle on the screen.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Live.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		/// <summary>The camera being rendered: null outside rendering, as in Unity, and nothing renders here.</summary>
		public static Camera current
		{
			get { return null; }
		}

		internal static IEnumerable<Camera> Live
		{
			get { return FindObjectsOfType<Camera>().Where(c => c.enabled); }
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public int pixelWidth
		{
			get { return (int)pixelRect.width; }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		/// <summary>Width over height: the viewport's unless set.</summary>
		public float aspect
		{
			get { return _aspect ?? (pixelHeight > 0 ? pixelRect.width / pixelRect.height : 1f); }
			set { _aspect = value; }
		}

		Matrix4x4 Projection
		{
			get
			{
				if (orthographic)
				{
					float w = orthographicSize * aspect;
					return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}

		/// <summary>World to camera space; camera space looks down -z, as in OpenGL and Unity.</summary>
		Matrix4x4 WorldToCamera
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 cam = WorldToCamera.MultiplyPoint3x4(position);
			Vector4 clip = Projection * new Vector4(cam.x, cam.y, cam.z, 1f);
			float w = clip.w == 0f ? 1e-6f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -cam.z);
		}

		Vector3 ViewportToScreen(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		Vector3 ScreenToViewport(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreen(WorldToViewportPoint(position));
		}

		/// <summary>The world point at the viewport point, z being the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 unproject = Projection.inverse;
			float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
			Vector3 near = unproject.MultiplyPoint(new Vector3(x, y, -1f));
			Vector3 far = unproject.MultiplyPoint(new Vector3(x, y, 1f));
			float span = near.z - far.z;
			float t = span == 0f ? 0f : (position.z + near.z) / span;
			return WorldToCamera.inverse.MultiplyPoint3x4(near + (far - near) * t);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 end = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(origin, end - origin);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewport(position));
		}

		/// <summary>Renders the camera by hand: there is nothing to draw to.</summary>
		public void Render()
		{
		}

		/// <summary>World to clip space, what Sees tests boxes in.</summary>
		internal Matrix4x4 WorldToClip
		{
			get { return Projection * WorldToCamera; }
		}

		/// <summary>Whether a box on this layer is inside the view (m: this camera's WorldToClip): not when all eight corners lie beyond one clip plane.</summary>
		internal bool Sees(Matrix4x4 m, Bounds b, int layer)
		{
			if (!isActiveAndEnabled || (cullingMask & (1 << layer)) == 0)
			{
				return false;
			}
			Vector3 min = b.min, max = b.max;
			int[] outside = new int[6];
			for (int i = 0; i < 8; i++)
			{
				Vector4 c = m * new Vector4((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z, 1f);
				outside[0] += c.x < -c.w ? 1 : 0;
				outside[1] += c.x > c.w ? 1 : 0;
				outside[2] += c.y < -c.w ? 1 : 0;
				outside[3] += c.y > c.w ? 1 : 0;
				outside[4] += c.z < -c.w ? 1 : 0;
				outside[5] += c.z > c.w ? 1 : 0;
			}
			return outside.All(n => n < 8);
		}
	}
}
