// Stand-in for cInput (third-party input manager asset): named key bindings and axes read through the engine's Input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The input names cInput accepts: KeyCode names, and joystick axis halves such as "Joy1 Axis 1+".</summary>
public static class Keys
{
	public const string ArrowUp = "UpArrow";
	public const string ArrowDown = "DownArrow";
	public const string ArrowLeft = "LeftArrow";
	public const string ArrowRight = "RightArrow";
	public const string Escape = "Escape";
	public const string Space = "Space";
	public const string F = "F";
	public const string S = "S";
	public const string V = "V";
	public const string Mouse0 = "Mouse0";
	public const string Mouse1 = "Mouse1";
	public const string Joystick1Button0 = "Joystick1Button0";
	public const string Joystick1Button1 = "Joystick1Button1";
	public const string Joystick1Button2 = "Joystick1Button2";
	public const string Joystick1Button3 = "Joystick1Button3";
	public const string Joystick1Button5 = "Joystick1Button5";
	public const string Joystick1Button7 = "Joystick1Button7";
	public const string Joystick1Button11 = "Joystick1Button11";
	public const string Joystick1Button13 = "Joystick1Button13";
	public const string Joystick1Button14 = "Joystick1Button14";
	public const string Joystick1Button15 = "Joystick1Button15";
	public const string Joy1Axis1Negative = "Joy1 Axis 1-";
	public const string Joy1Axis1Positive = "Joy1 Axis 1+";
	public const string Joy1Axis2Negative = "Joy1 Axis 2-";
	public const string Joy1Axis2Positive = "Joy1 Axis 2+";
}

/// <summary>
/// Keys bound by name to a primary and a secondary input; axes built from a negative and a positive key.
/// A joystick axis half ("Joy1 Axis 2-") reads Input.GetAxisRaw("Joy1 Axis 2") beyond the deadzone.
/// </summary>
public static class cInput
{
	class Binding
	{
		internal string Primary;
		internal string Secondary;
	}

	static readonly Dictionary<string, Binding> Bindings = new Dictionary<string, Binding>();
	static readonly Dictionary<string, (string Negative, string Positive)> Axes = new Dictionary<string, (string, string)>();
	static readonly HashSet<string> Reported = new HashSet<string>();
	// Axis-half inputs held at the end of frame _endFrame, and at the end of the frame before it (Input keeps Down/Up only for keys).
	static HashSet<string> _heldAtEnd = new HashSet<string>();
	static HashSet<string> _heldBefore = new HashSet<string>();
	static int _endFrame = -1;
	static Sampler _sampler;

	public static float deadzone = 0.001f;

	/// <summary>Stored for remapping by the player, which this stand-in does not offer.</summary>
	public static bool allowDuplicates;

	public static void Init()
	{
		if (_sampler == null)
		{
			GameObject go = new GameObject("cInput");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_sampler = go.AddComponent<Sampler>();
		}
	}

	public static void SetKey(string description, string primary, string secondary = "")
	{
		Bindings[description] = new Binding { Primary = primary, Secondary = secondary };
	}

	public static void SetAxis(string description, string negativeInput, string positiveInput)
	{
		Axes[description] = (negativeInput, positiveInput);
	}

	/// <summary>Gives the named keys their default inputs back: no key is remapped here, so each holds its default already.</summary>
	public static void ResetSpecificInputs(IEnumerable<string> descriptions)
	{
	}

	public static bool GetKey(string description) => Inputs(description).Any(Held);
	public static bool GetKeyDown(string description) => Inputs(description).Any(Down);
	public static bool GetKeyUp(string description) => Inputs(description).Any(Up);
	public static bool GetButton(string description) => GetKey(description);
	public static bool GetButtonDown(string description) => GetKeyDown(description);
	public static bool GetButtonUp(string description) => GetKeyUp(description);

	/// <summary>Positive minus negative key: -1, 0 or 1 for keys, the analog value for joystick axes.</summary>
	public static float GetAxisRaw(string description)
	{
		if (!Axes.TryGetValue(description, out (string Negative, string Positive) axis))
		{
			Report(description);
			return 0f;
		}
		float value = Inputs(axis.Positive).Select(Value).DefaultIfEmpty(0f).Max() - Inputs(axis.Negative).Select(Value).DefaultIfEmpty(0f).Max();
		return Mathf.Clamp(value, -1f, 1f);
	}

	/// <summary>The name of the key's primary input, e.g. "Space".</summary>
	public static string GetText(string description)
	{
		return Bindings.TryGetValue(description, out Binding b) ? b.Primary : "";
	}

	/// <summary>The KeyCode of the key's primary input; None for a joystick axis or an unknown key.</summary>
	public static KeyCode GetKeyCode(string description)
	{
		return Bindings.TryGetValue(description, out Binding b) ? ToKeyCode(b.Primary) : KeyCode.None;
	}

	/// <summary>True in the frame any bound key goes down.</summary>
	public static bool IsSkipKeyPressed()
	{
		return Bindings.Values.SelectMany(b => new[] { b.Primary, b.Secondary }).Distinct().Any(Down);
	}

	static IEnumerable<string> Inputs(string description)
	{
		if (!Bindings.TryGetValue(description, out Binding b))
		{
			Report(description);
			return Enumerable.Empty<string>();
		}
		Init();
		return new[] { b.Primary, b.Secondary }.Where(i => !string.IsNullOrEmpty(i) && i != "None");
	}

	static void Report(string description)
	{
		if (Reported.Add(description))
		{
			Debug.LogError("Couldn't find a key match for " + description + ". Is it possible you typed it wrong or forgot to setup your defaults after making changes?");
		}
	}

	static KeyCode ToKeyCode(string input)
	{
		return Enum.TryParse(input, out KeyCode code) && !IsAxis(input) ? code : KeyCode.None;
	}

	static bool IsAxis(string input) => input != null && input.StartsWith("Joy") && (input.EndsWith("+") || input.EndsWith("-"));

	/// <summary>0..1: a key is 0 or 1; an axis half is the axis value on its side, 0 within the deadzone.</summary>
	static float Value(string input)
	{
		if (string.IsNullOrEmpty(input))
		{
			return 0f;
		}
		if (IsAxis(input))
		{
			float raw = Input.GetAxisRaw(input.Substring(0, input.Length - 1)) * (input.EndsWith("-") ? -1f : 1f);
			return raw > deadzone ? Mathf.Min(raw, 1f) : 0f;
		}
		return Input.GetKey(ToKeyCode(input)) ? 1f : 0f;
	}

	static HashSet<string> HeldLastFrame => _endFrame == Time.frameCount ? _heldBefore : _heldAtEnd;
	static bool Held(string input) => Value(input) > 0f;
	static bool Down(string input) => IsAxis(input) ? Held(input) && !HeldLastFrame.Contains(input) : input != null && Input.GetKeyDown(ToKeyCode(input));
	static bool Up(string input) => IsAxis(input) ? !Held(input) && HeldLastFrame.Contains(input) : input != null && Input.GetKeyUp(ToKeyCode(input));

	/// <summary>Remembers, once at the end of each frame, which axis halves are held.</summary>
	sealed class Sampler : MonoBehaviour
	{
		void LateUpdate()
		{
			if (_endFrame == Time.frameCount)
			{
				return;
			}
			_heldBefore = _heldAtEnd;
			_heldAtEnd = new HashSet<string>(Bindings.Values.SelectMany(b => new[] { b.Primary, b.Secondary }).Where(i => IsAxis(i) && Held(i)));
			_endFrame = Time.frameCount;
		}
	}
}
