// Stand-in for the Unity engine: the hardware cursor (kept, nothing shown).
namespace UnityEngine
{
	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static class Cursor
	{
		public static Texture2D texture { get; private set; }
		public static Vector2 hotspot { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
		}
	}
}
