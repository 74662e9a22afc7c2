/*
 * Each frame polls joystick 1 for held buttons and ten axes and builds two text strings, which
 * OnGUI draws as labels in the screen's top-left corner.
 */
using System;
using UnityEngine;

public class JoystickTest : MonoBehaviour
{
	private string _buttons = string.Empty;

	private string _axis = string.Empty;

	private void Start()
	{
	}

	private void Update()
	{
		_buttons = "Buttons: ";
		for (int i = 0; i < 20; i++)
		{
			// Builds names Joystick1Button0 to Joystick1Button19, and Enum.Parse throws if a built
			// name is not a KeyCode member.
			KeyCode keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), "Joystick1Button" + i);
			if (Input.GetKey(keyCode))
			{
				_buttons = _buttons + keyCode + ", ";
			}
		}
		_axis = string.Empty;
		for (int j = 1; j <= 10; j++)
		{
			// Each name from Joy1 Axis 1 to Joy1 Axis 10 must be defined in the Input Manager, or
			// GetAxis throws.
			_axis = _axis + j + ": " + Input.GetAxis("Joy1 Axis " + j) + "\n";
		}
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(0f, 0f, 500f, 500f), _buttons);
		GUI.Label(new Rect(0f, 30f, 500f, 500f), _axis);
	}
}
