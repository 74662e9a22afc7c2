// Stand-in for the Unity engine: immediate-mode GUI, GUI textures and gizmos (state kept, nothing drawn).
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	/// <summary>Immediate-mode GUI: there is no screen, so nothing shows.</summary>
	public static class GUI
	{
		static GUISkin _skin;

		public static Color color { get; set; } = Color.white;

		public static GUISkin skin
		{
			get { return _skin != null ? _skin : (_skin = ScriptableObject.CreateInstance<GUISkin>()); }
			set { _skin = value; }
		}

		public static void Label(Rect position, string text)
		{
		}
	}

	public static class GUILayout
	{
		static int _horizontal;

		public static void Label(string text)
		{
		}

		public static void BeginHorizontal()
		{
			_horizontal++;
		}

		public static void EndHorizontal()
		{
			if (--_horizontal < 0)
			{
				_horizontal = 0;
				Debug.LogError("GUILayout.EndHorizontal without BeginHorizontal");
			}
		}
	}

	public class GUIElement : Behaviour
	{
		/// <summary>Whether the screen point is inside the element's rectangle: its viewport position and scale plus its pixel inset.</summary>
		public bool HitTest(Vector3 screenPosition, Camera camera = null)
		{
			Rect inset = this is GUITexture t ? t.pixelInset : new Rect();
			float w = Screen.width, h = Screen.height;
			Vector3 p = transform.position, s = transform.localScale;
			Rect r = new Rect(p.x * w - s.x * w * 0.5f + inset.x, p.y * h - s.y * h * 0.5f + inset.y, s.x * w + inset.width, s.y * h + inset.height);
			return enabled && gameObject.activeInHierarchy && r.Contains(screenPosition);
		}
	}

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	/// <summary>Editor drawing aids: nothing is drawn; colour and matrix are kept.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
