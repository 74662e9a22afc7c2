/*
 * At Start, picks a gamepad device for the running platform and stores its integer value in
 * PlayerPrefs under "InputDevice". The Mac editor and Mac players map to GamepadMac and the Linux
 * player to GamepadLinux. Windows platforms, and every platform not listed, fall back to
 * GamepadPC.
 */
using UnityEngine;

public class PAXSetInput : MonoBehaviour
{
	private void Start()
	{
		InputDevice device = InputDevice.GamepadPC;
		switch ( Application.platform )
		{
			case RuntimePlatform.OSXEditor:
				device = InputDevice.GamepadMac;
				break;
			case RuntimePlatform.OSXPlayer:
				device = InputDevice.GamepadMac;
				break;
			case RuntimePlatform.WindowsPlayer:
				device = InputDevice.GamepadPC;
				break;
			case RuntimePlatform.OSXWebPlayer:
				device = InputDevice.GamepadMac;
				break;
			case RuntimePlatform.OSXDashboardPlayer:
				device = InputDevice.GamepadMac;
				break;
			case RuntimePlatform.WindowsWebPlayer:
				device = InputDevice.GamepadPC;
				break;
			case RuntimePlatform.WindowsEditor:
				device = InputDevice.GamepadPC;
				break;
			case RuntimePlatform.LinuxPlayer:
				device = InputDevice.GamepadLinux;
				break;
		}
		PlayerPrefs.SetInt( "InputDevice", (int)device );
	}

}
