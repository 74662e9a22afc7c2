// Stand-in for the Unity engine: platform bits with no device behind them (no Java on Android, no iOS device, no IMGUI events).
using System;

namespace UnityEngine
{
	/// <summary>A Java object with no Java virtual machine: calls do nothing, getters answer default(T).</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			ClassName = className;
		}

		public string ClassName { get; }

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T GetStatic<T>(string fieldName) => default(T);

		public void Dispose()
		{
		}

		public override string ToString() => ClassName;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	/// <summary>An IMGUI event; the game names the type only.</summary>
	public sealed class Event
	{
	}

	public enum iPhoneGeneration
	{
		Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen,
		iPad2Gen, iPhone4S, iPad3Gen, iPhone5, iPodTouch5Gen, iPadMini1Gen, iPad4Gen, iPhone5C, iPhone5S, iPadAir1, iPadMini2Gen,
		iPhone6, iPhone6Plus
	}
}
