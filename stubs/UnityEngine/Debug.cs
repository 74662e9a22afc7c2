// Stand-in for the Unity engine: Debug writes the game's log to the console; drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		/// <summary>Every line the game logs, for whoever listens (the tests).</summary>
		public static event Action<string, LogType> Logged;

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Logged?.Invoke(text, type);
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
		}

		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context is ignored. Unity uses it to link the console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);

		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
		{
		}

		/// <summary>
		/// Unity pauses the editor here; this stub returns at once.
		/// </summary>
		public static void Break()
		{
		}
	}
}
