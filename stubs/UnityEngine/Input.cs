// Stand-in for the Unity engine: Input reads a key, button, axis, mouse and touch state that the host or a test sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Simulates Unity's Input from state that callers push in through the Set methods rather than
	/// from devices. Each key or button change is stamped with the next frame number, so Held, Down
	/// and Up are judged against Time.frameCount. Touches are aged lazily, the first time a later
	/// frame reads them.
	/// </summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(int fingerId, Vector2 position, TouchPhase phase, int tapCount = 1)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			this.tapCount = tapCount;
			deltaPosition = Vector2.zero;
			deltaTime = 0f;
		}
	}

	/// <summary>The state is set between frames (in EngineHost.BeforeFrame or between steps) and holds from the next frame on;
	/// Down/Up are true only in the frame where the state changed.</summary>
	public static class Input
	{
		class State
		{
			internal bool Held;
			internal int DownFrame = -1;
			internal int UpFrame = -1;
		}

		static readonly Dictionary<KeyCode, State> Keys = new Dictionary<KeyCode, State>();
		static readonly Dictionary<string, State> Buttons = new Dictionary<string, State>();
		static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		static List<Touch> _touches = new List<Touch>();
		static int _touchFrame;
		static string[] _joysticks = new string[0];

		/// <summary>The frame that state set now belongs to.</summary>
		static int NextFrame => Time.frameCount + 1;

		static void Change(State s, bool down)
		{
			if (s.Held != down)
			{
				s.Held = down;
				if (down)
				{
					s.DownFrame = NextFrame;
				}
				else
				{
					s.UpFrame = NextFrame;
				}
			}
		}

		static State Get<TKey>(Dictionary<TKey, State> map, TKey key)
		{
			if (!map.TryGetValue(key, out State s))
			{
				map[key] = s = new State();
			}
			return s;
		}

		public static void SetKey(KeyCode key, bool down) => Change(Get(Keys, key), down);
		public static void SetButton(string name, bool down) => Change(Get(Buttons, name), down);
		public static void SetAxis(string name, float value) => Axes[name] = value;
		public static void SetMousePosition(Vector3 position) => mousePosition = position;
		public static void SetJoystickNames(params string[] names) => _joysticks = names ?? new string[0];

		/// <summary>The touches of the next frame; after it, Began/Moved touches turn Stationary and Ended/Canceled ones go.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			_touches = new List<Touch>(touches ?? new Touch[0]);
			_touchFrame = NextFrame;
		}

		/// <summary>Releases everything (for a fresh start after EngineHost.Reset).</summary>
		public static void Reset()
		{
			Keys.Clear();
			Buttons.Clear();
			Axes.Clear();
			_touches.Clear();
			_joysticks = new string[0];
			mousePosition = Vector3.zero;
		}

		static bool Held(State s) => s != null && s.DownFrame <= Time.frameCount && (s.Held || s.UpFrame > Time.frameCount);
		static bool Down(State s) => s != null && s.DownFrame == Time.frameCount;
		static bool Up(State s) => s != null && s.UpFrame == Time.frameCount;
		static State Find<TKey>(Dictionary<TKey, State> map, TKey key) => map.TryGetValue(key, out State s) ? s : null;

		public static bool GetKey(KeyCode key) => Held(Find(Keys, key));
		public static bool GetKeyDown(KeyCode key) => Down(Find(Keys, key));
		public static bool GetKeyUp(KeyCode key) => Up(Find(Keys, key));
		/// <summary>
		/// An unknown button name gives false here, whereas Unity throws an ArgumentException for a
		/// button not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string name) => Held(Find(Buttons, name));

		/// <summary>
		/// Unity's GetAxis moves key-driven axes gradually under the Input Manager's sensitivity
		/// and gravity, and it throws for an axis that is not set up. This stub returns the stored
		/// value at once and 0 for an unknown name, and GetAxisRaw gives the same value.
		/// </summary>
		public static float GetAxis(string name) => Axes.TryGetValue(name, out float v) ? v : 0f;
		public static float GetAxisRaw(string name) => GetAxis(name);

		public static Vector3 mousePosition { get; private set; }

		public static bool anyKey => Keys.Values.Concat(Buttons.Values).Any(Held);
		public static bool anyKeyDown => Keys.Values.Concat(Buttons.Values).Any(Down);

		public static string[] GetJoystickNames() => (string[])_joysticks.Clone();

		static List<Touch> Current
		{
			get
			{
				if (Time.frameCount > _touchFrame)
				{
					_touchFrame = Time.frameCount;
					_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
					for (int i = 0; i < _touches.Count; i++)
					{
						Touch t = _touches[i];
						t.phase = TouchPhase.Stationary;
						t.deltaPosition = Vector2.zero;
						_touches[i] = t;
					}
				}
				return _touchFrame == Time.frameCount ? _touches : new List<Touch>();
			}
		}

		public static int touchCount => Current.Count;
		public static Touch[] touches => Current.ToArray();

		public static Touch GetTouch(int index)
		{
			List<Touch> current = Current;
			if (index < 0 || index >= current.Count)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return current[index];
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32, Exclaim, DoubleQuote, Hash, Dollar, Percent, Ampersand, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon, Less, Equals, Greater, Question, At,
		LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftCurlyBracket = 123, Pipe, RightCurlyBracket, Tilde, Delete,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows, AltGr,
		Help = 315, Print, SysReq, Break, Menu,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
		JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
		JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5, Joystick1Button6,
		Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13,
		Joystick1Button14, Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19,
		Joystick2Button0 = 370, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5, Joystick2Button6,
		Joystick2Button7, Joystick2Button8, Joystick2Button9, Joystick2Button10, Joystick2Button11, Joystick2Button12, Joystick2Button13,
		Joystick2Button14, Joystick2Button15, Joystick2Button16, Joystick2Button17, Joystick2Button18, Joystick2Button19,
		Joystick3Button0 = 390, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4, Joystick3Button5, Joystick3Button6,
		Joystick3Button7, Joystick3Button8, Joystick3Button9, Joystick3Button10, Joystick3Button11, Joystick3Button12, Joystick3Button13,
		Joystick3Button14, Joystick3Button15, Joystick3Button16, Joystick3Button17, Joystick3Button18, Joystick3Button19,
		Joystick4Button0 = 410, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4, Joystick4Button5, Joystick4Button6,
		Joystick4Button7, Joystick4Button8, Joystick4Button9, Joystick4Button10, Joystick4Button11, Joystick4Button12, Joystick4Button13,
		Joystick4Button14, Joystick4Button15, Joystick4Button16, Joystick4Button17, Joystick4Button18, Joystick4Button19
	}
}
