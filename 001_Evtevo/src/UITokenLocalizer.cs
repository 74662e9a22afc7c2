// The game's own token-replacing localizer (missing from the first commit), written from its callers.
using System.Reflection;
using System.Text.RegularExpressions;
using Ngui;
using UnityEngine;

/// <summary>
/// A UILocalize whose text may hold tokens: "{Name}" becomes what DialogToken.GetName() gives for
/// the input device in use (e.g. "{UseButton}", "{AttackButton}"); unknown tokens stay, and all
/// stay while there is no InputDeviceManager. When the device in use changes, the text is
/// localized again and ButtonDialogDisplay (if set) refits its button prompt.
/// </summary>
public class UITokenLocalizer : UILocalize
{
	private static readonly Regex Token = new Regex(@"\{(\w+)\}");

	private InputDevice _device;
	private string _template;
	private string _shown;

	public DialogDisplay ButtonDialogDisplay { get; set; }

	public override void Localize()
	{
		base.Localize();
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			// The text with its tokens is kept: Localize leaves the shown text alone without a
			// Localization.
			if (label.text != _shown)
			{
				_template = label.text;
			}
			label.text = Token.Replace(_template, Replace);
			_shown = label.text;
		}
		_device = DeviceInUse();
	}

	private static string Replace(Match token)
	{
		if (Singleton<InputDeviceManager>.Instance == null)
		{
			return token.Value;
		}
		MethodInfo method = typeof(DialogToken).GetMethod("Get" + token.Groups[1].Value, BindingFlags.Public | BindingFlags.Static, null, System.Type.EmptyTypes, null);
		return method != null && method.ReturnType == typeof(string) ? (string)method.Invoke(null, null) : token.Value;
	}

	private static InputDevice DeviceInUse()
	{
		return Singleton<InputDeviceManager>.Instance != null ? DialogToken.InputDeviceInUse : InputDevice.Undefined;
	}

	private void Update()
	{
		if (DeviceInUse() == _device)
		{
			return;
		}
		Localize();
		if (ButtonDialogDisplay != null)
		{
			ButtonDialogDisplay.SetInputButtonStuff();
		}
	}
}
